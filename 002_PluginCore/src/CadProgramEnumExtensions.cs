/*
 * Converts between the plugin's CAD program enum and the RPC service enum for the four programs
 * that both define, in both directions. Converting one way and back returns the starting value.
 */
using System;
using System.Runtime.InteropServices;
using PluginCore.RPC;

[ComVisible(false)]
public static class CadProgramEnumExtensions
{
	public static CADServiceCommandsCADProgramEnum ToServiceCommandsEnum(this CADProgramEnum program)
	{
		switch (program)
		{
			case CADProgramEnum.Revit:
				return CADServiceCommandsCADProgramEnum.Revit;
			case CADProgramEnum.Navisworks:
				return CADServiceCommandsCADProgramEnum.Navisworks;
			case CADProgramEnum.Tekla:
				return CADServiceCommandsCADProgramEnum.Tekla;
			case CADProgramEnum.ArchiCAD:
				return CADServiceCommandsCADProgramEnum.ArchiCAD;
			// Any value outside the four listed cases, such as an undefined integer cast to the
			// enum, throws here and is never mapped to a default.
			default:
				throw new ArgumentOutOfRangeException(nameof(program));
		}
	}

	public static CADProgramEnum ToProgramEnum(this CADServiceCommandsCADProgramEnum program)
	{
		switch (program)
		{
			case CADServiceCommandsCADProgramEnum.Revit:
				return CADProgramEnum.Revit;
			case CADServiceCommandsCADProgramEnum.Navisworks:
				return CADProgramEnum.Navisworks;
			case CADServiceCommandsCADProgramEnum.Tekla:
				return CADProgramEnum.Tekla;
			case CADServiceCommandsCADProgramEnum.ArchiCAD:
				return CADProgramEnum.ArchiCAD;
			default:
				throw new ArgumentOutOfRangeException(nameof(program));
		}
	}
}
