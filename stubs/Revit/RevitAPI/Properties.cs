// Stand-in assembly settings: the UI stand-in sets the active view as the host does.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("RevitAPIUI")]
