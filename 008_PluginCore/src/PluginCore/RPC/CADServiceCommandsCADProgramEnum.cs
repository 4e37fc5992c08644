/*
 * Same four names and values as CADProgramEnum, but a separate type, so converting between them
 * needs an explicit cast.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisibleAttribute(false)]
    public enum CADServiceCommandsCADProgramEnum
    {
        Revit = 1,
        ArchiCAD = 2,
        Navisworks = 3,
        Tekla = 4
    }
}
