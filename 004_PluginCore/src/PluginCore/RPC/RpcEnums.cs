/*
 * Declares numeric codes for applications, assets, comments, markups, buildings, CAD programs and
 * modules, cameras, captures, drawings, levels, images and products. Every enum is marked
 * ComVisible(false) and gives each member an explicit value, so the numbers, not declaration
 * order, carry the meaning. Some start at 0 with a placeholder such as Unknown, Invalid, None or
 * Undefined, which a never-assigned field takes. Others start at 1 and have no zero member. Many
 * sequences have gaps, so Enum.IsDefined, not a range test, tells whether an incoming number is a
 * member.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public enum ApplicationTypeEnum
    {
        Unknown = 0,
        CalbedexQA = 1,
        CalbedexBV = 2,
        CalbedexFM = 3,
        CalbedexBP = 4,
        CalbedexFreeBIM = 5,
        PureBIM = 666,
    }

    [ComVisible(false)]
    public enum AssetTypeEnum
    {
        Document = 1,
        Drawing = 2,
        Model = 3,
        Building = 4,
        Area = 5,
    }

    [ComVisible(false)]
    public enum BoxCommentResponsibleEnum
    {
        Global = 0,
        Request = 1,
        CommunicationChannel = 2,
        ReviewPackage = 3,
    }

    [ComVisible(false)]
    public enum BuildMarkupShapeTypeEnum
    {
        Cloud = 1,
        Rectangle = 2,
        Circle = 3,
        Triangle = 4,
        Line = 5,
        Arrow = 6,
        TwoHeadedArrow = 7,
        Pen = 8,
        Highlight = 9,
        Text = 10,
        LineMeasurement = 12,
        Stamp = 13,
        Polygon = 14,
    }

    [ComVisible(false)]
    public enum BuildingStatusEnum
    {
        InvalidValue = 0,
        Empty = 1,
        ProcessingModels = 2,
        ProcessingPreview = 3,
        AwaitingAcceptance = 4,
        ProcessingFull = 5,
        Failed = 6,
        Ready = 7,
    }

    [ComVisible(false)]
    public enum CADModulesEnum
    {
        Comments = 1,
        Upload = 2,
        ClashDetection = 3,
        ModelSelection = 4,
        ModelValidation = 5,
    }

    [ComVisible(false)]
    public enum CADProgramEnum
    {
        Revit = 1,
        ArchiCAD = 2,
        Navisworks = 3,
        Tekla = 4,
    }

    [ComVisible(false)]
    public enum CADServiceCommandsCADProgramEnum
    {
        Revit = 1,
        ArchiCAD = 2,
        Navisworks = 3,
        Tekla = 4,
    }

    [ComVisible(false)]
    public enum CameraProjectionTypeEnum
    {
        None = 0,
        Perspective = 1,
        Orthographic = 2,
    }

    [ComVisible(false)]
    public enum CaptureElementTypeEnum
    {
        Invalid = 0,
        Pointcloud = 1,
        Image360 = 2,
        Image2D = 3,
    }

    [ComVisible(false)]
    public enum CommentGroupFlowStatusTypeEnum
    {
        Undefined = 0,
        New = 1,
        HasBeenActioned = 2,
        ShallBeActioned = 4,
        Closed_Approved = 5,
        Closed_Rejected = 6,
        NotActioned = 7,
        Active = 8,
        Closed = 9,
    }

    [ComVisible(false)]
    public enum CommentStatusTypeEnum
    {
        open = 0,
        closed = 1,
    }

    [ComVisible(false)]
    public enum CommentTypeUsageEnum
    {
        Undefined = 0,
        Normal = 1,
        Checklist = 2,
        BoxReview = 3,
        BoxApproval = 4,
        Handover = 5,
        SafetyObservation = 6,
        SafetyIssue = 7,
        SoldUnitObservation = 8,
        BoxReviewBCF = 9,
        GlobalFlowReview = 10,
        DailyLog = 11,
        SafetyGoodPractice = 12,
        BoxFile = 13,
    }

    [ComVisible(false)]
    public enum CalbedexFmModuleEnum
    {
        Unknown = 0,
        BuildingArchive = 1,
        SpaceManagement = 2,
        LeaseManagement = 3,
        Documentation = 4,
        BuildingInspection = 6,
        UserAdministration = 7,
        BuildingParts = 8,
        PreventiveMaintenance = 9,
        Energy = 10,
        EvacuationPlan = 11,
        HelpDesk = 12,
        Economy = 13,
        CompanyAdministration = 14,
        Projects = 15,
        Dashboard = 16,
        InventoryManagement = 17,
        Location = 18,
        BIMDocumentationStd = 50,
        BIMDocumentationPro = 51,
        OaMStd = 52,
        OaMPro = 53,
        HelpDeskStd = 54,
        HelpDeskPro = 55,
        AwsAdministration = 97,
        Settings = 98,
        System = 99,
    }

    [ComVisible(false)]
    public enum DrawingTypeEnum
    {
        Drawing = 0,
        FloorPlan = 1,
        CeilingPlan = 2,
        EngineeringPlan = 3,
        AreaPlan = 4,
        Elevation = 5,
        Section = 20,
        Detail = 21,
        Sheet = 30,
    }

    [ComVisible(false)]
    public enum LevelUserTypeEnum
    {
        Invalid = 0,
        Unknown = 1,
        Normal = 2,
        InsertedStorey = 3,
        TopStorey = 4,
        Mezzanin = 5,
        CrawlSpace = 6,
        Parterre = 7,
    }

    [ComVisible(false)]
    public enum LocationImageTypeEnum
    {
        Location3D = 0,
        Location2DNear = 1,
        Location2DOverview = 2,
    }

    [ComVisible(false)]
    public enum ProductTypeEnum
    {
        CalbedexBuild = 0,
        CalbedexFM = 1,
        CalbedexApartment = 2,
    }
}
