/*
 * CAD host programs numbered 1 to 4, matching CADServiceCommandsCADProgramEnum by name and value.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisibleAttribute(false)]
    public enum CADProgramEnum
    {
        Revit = (1),
        ArchiCAD = (2),
        Navisworks = (3),
        Tekla = (4) 
    }
}
