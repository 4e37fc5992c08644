/*
 * Converts between CADProgramEnum and CADServiceCommandsCADProgramEnum for Revit, Navisworks,
 * Tekla and ArchiCAD. The two methods are inverses, so a round trip returns the starting value.
 */
using PluginCore.RPC;
using System;
using System.Runtime.InteropServices;

[ComVisible(false)]
public static class ProgramEnumExtensions
{
    public static CADServiceCommandsCADProgramEnum ToServiceCommandsEnum(this CADProgramEnum self)
    {
        switch (self)
        {
            case CADProgramEnum.Revit :       return CADServiceCommandsCADProgramEnum.Revit;
            case CADProgramEnum.Navisworks :  return CADServiceCommandsCADProgramEnum.Navisworks;
            case CADProgramEnum.Tekla :       return CADServiceCommandsCADProgramEnum.Tekla;
            case CADProgramEnum.ArchiCAD :    return CADServiceCommandsCADProgramEnum.ArchiCAD;
            // Any other value, including an undefined integer cast to the enum, throws
            // ArgumentOutOfRangeException naming the parameter.
            default : throw new ArgumentOutOfRangeException(nameof(self));
        }
    }

    public static CADProgramEnum ToProgramEnum(this CADServiceCommandsCADProgramEnum self)
    {
        switch (self)
        {
            case CADServiceCommandsCADProgramEnum.Revit :       return CADProgramEnum.Revit;
            case CADServiceCommandsCADProgramEnum.Navisworks :  return CADProgramEnum.Navisworks;
            case CADServiceCommandsCADProgramEnum.Tekla :       return CADProgramEnum.Tekla;
            case CADServiceCommandsCADProgramEnum.ArchiCAD :    return CADProgramEnum.ArchiCAD;
            // A program added to either enum must be mapped here and in ToServiceCommandsEnum to
            // stay convertible both ways.
            default : throw new ArgumentOutOfRangeException(nameof(self));
        }
    }
}
