// Stand-in for the host's Autodesk.Revit.DB.BuiltInParameter: the values the add-in reads.
namespace Autodesk.Revit.DB
{
    public enum BuiltInParameter
    {
        INVALID = -1,
        ELEM_TYPE_PARAM = -1002051,
        SHEET_NUMBER = -1007401,
        SHEET_NAME = -1007400,
        VIEW_NAME = -1002001,
        LEVEL_ELEV = -1007000,
        ALL_MODEL_MARK = -1001203,
        IFC_GUID = -1019000,
        IFC_TYPE_GUID = -1019001,
        DEFAULT_VIEW_TEMPLATE = -1008210,
        VIEWER_BOUND_ACTIVE_NEAR = -1005090,
        VIEWER_BOUND_ACTIVE_FAR = -1005091,
        VIEWER_BOUND_FAR_CLIPPING = -1005094,
        VIEWER_CROP_REGION_VISIBLE = -1005110,
        VIEW_DETAIL_LEVEL = -1011003,
    }
}
