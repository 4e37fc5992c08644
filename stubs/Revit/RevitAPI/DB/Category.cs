// Stand-in for the host's Autodesk.Revit.DB.Category and BuiltInCategory.
namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory
    {
        INVALID = -1,
        OST_Walls = -2000011,
        OST_Doors = -2000023,
        OST_Windows = -2000014,
        OST_Floors = -2000032,
        OST_Roofs = -2000035,
        OST_Rooms = -2000160,
        OST_Levels = -2000240,
        OST_Sheets = -2003100,
        OST_Views = -2000279,
        OST_Areas = -2003200,
        OST_GenericModel = -2000151,
        OST_Cameras = -2000500,
        OST_StructuralStiffener = -2001352,
        OST_RvtLinks = -2002352,
        OST_TitleBlocks = -2000280,
        OST_ProjectInformation = -2003101,
        OST_PipeSegments = -2008049,
        OST_PipeCurves = -2008044,
        OST_DuctCurves = -2008000,
        OST_CableTray = -2008130,
        OST_Conduit = -2008132,
    }

    public class Category
    {
        internal Category(string name, int id) { Name = name; Id = new ElementId(id); }
        public string Name { get; }
        public ElementId Id { get; }
        public CategoryType CategoryType { get; internal set; } = CategoryType.Model;
        public Material Material { get; internal set; }
        public bool get_AllowsVisibilityControl(View view) => true;
        public Color LineColor { get; internal set; }
    }

    public enum CategoryType { Invalid, Model, Annotation, Internal, AnalyticalModel }
}
