/*
 * Extension methods map ArchiCAD, Revit, Navisworks and Tekla one-to-one between CADProgramEnum
 * and CADServiceCommandsCADProgramEnum in both directions.
 */
using System;
using System.Runtime.InteropServices;
using PluginCore.RPC;

[ComVisible(false)]
public static class CadProgramConversions
{
	public static CADServiceCommandsCADProgramEnum ToServiceCommandsProgram(this CADProgramEnum program)
	{
		switch (program)
		{
		case CADProgramEnum.ArchiCAD:
			return CADServiceCommandsCADProgramEnum.ArchiCAD;
		case CADProgramEnum.Revit:
			return CADServiceCommandsCADProgramEnum.Revit;
		case CADProgramEnum.Navisworks:
			return CADServiceCommandsCADProgramEnum.Navisworks;
		case CADProgramEnum.Tekla:
			return CADServiceCommandsCADProgramEnum.Tekla;
		}
		// Thrown for any value other than the four mapped ones, so a program added to either enum
		// needs a case in both methods.
		throw new ArgumentOutOfRangeException("program");
	}


	public static CADProgramEnum ToCadProgram(this CADServiceCommandsCADProgramEnum program)
	{
		switch (program)
		{
		case CADServiceCommandsCADProgramEnum.ArchiCAD:
			return CADProgramEnum.ArchiCAD;
		case CADServiceCommandsCADProgramEnum.Revit:
			return CADProgramEnum.Revit;
		case CADServiceCommandsCADProgramEnum.Navisworks:
			return CADProgramEnum.Navisworks;
		case CADServiceCommandsCADProgramEnum.Tekla:
			return CADProgramEnum.Tekla;
		}
		throw new ArgumentOutOfRangeException("program");
	}
}
