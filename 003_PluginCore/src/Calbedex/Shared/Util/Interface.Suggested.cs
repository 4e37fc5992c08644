using System; // Common base & primitive types
using System.Collections.Generic; // For generic collections (List, Dictionary, etc.)
using System.Runtime.Serialization;

namespace Calbedex.Shared.Util
{
    /// <summary>
    /// Numeric values are explicit and not contiguous, so any persisted or transmitted value
    /// depends on them; renumbering or inserting a member would change the meaning of stored data.
    /// </summary>
    enum OtpAlgorithm
    {
        SHA1 = 1,
        SHA256 = 2,
        SHA512 = 3,
        MD5 = 10
    }
}

namespace TalbeZa.SharedClientServices
{
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public class Language
    {
        public string LanguageKey;
        public string LanguageValue;
    }
}

namespace TalbeZa.SharedCommands
{
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public class WebViewProject
    {
        public string Name;
        public bool HasFreeBIM;
        public bool IsFavorited;
        public int ID;
        public string PhotoURL;
    }
}

namespace PluginCore.RPC
{
    /// <summary>
    /// PureBIM uses 666, far outside the run 0 to 5, so range checks over this enum must not assume
    /// contiguous values.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum ApplicationTypeEnum
    {
        Unknown = 0,
        CalbedexQA = 1,
        CalbedexBV = 2,
        CalbedexFM = 3,
        CalbedexBP = 4,
        CalbedexFreeBIM = 5,
        PureBIM = 666
    }

    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum AssetTypeEnum
    {
        Document = 1,
        Drawing = 2,
        Model = 3,
        Building = 4,
        Area = 5
    }

    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum BoxCommentResponsibleEnum
    {
        Global = 0,
        Request = 1,
        CommunicationChannel = 2,
        ReviewPackage = 3
    }

    [global::System.Runtime.InteropServices.ComVisible(false)]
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
        Polygon = 14
    }

    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum BuildingStatusEnum
    {
        InvalidValue = 0,
        Empty = 1,
        ProcessingModels = 2,
        ProcessingPreview = 3,
        AwaitingAcceptance = 4,
        ProcessingFull = 5,
        Failed = 6,
        Ready = 7
    }

    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum CADModulesEnum
    {
        Comments = 1,
        Upload = 2,
        ClashDetection = 3,
        ModelSelection = 4,
        ModelValidation = 5
    }

    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum CADProgramEnum
    {
        Revit = 1,
        ArchiCAD = 2,
        Navisworks = 3,
        Tekla = 4
    }

    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum CADServiceCommandsCADProgramEnum
    {
        Revit = 1,
        ArchiCAD = 2,
        Navisworks = 3,
        Tekla = 4
    }

    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum CameraProjectionTypeEnum
    {
        None = 0,
        Perspective = 1,
        Orthographic = 2
    }

    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum CaptureElementTypeEnum
    {
        Invalid = 0,
        Pointcloud = 1,
        Image360 = 2,
        Image2D = 3
    }

    /// <summary>
    /// There is no value 3; a received 3 would not match any member.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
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
        Closed = 9
    }

    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum CommentStatusTypeEnum
    {
        open = 0,
        closed = 1
    }

    [global::System.Runtime.InteropServices.ComVisible(false)]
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
        BoxFile = 13
    }

    /// <summary>
    /// Value 5 is not used and values jump to 50 and 97, so the module numbers work as fixed
    /// identifiers rather than a dense range.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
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
        System = 99
    }

    /// <summary>
    /// Values are grouped in ranges (0 to 5, 20 to 21, 30) and are not contiguous; keep new members
    /// out of these numbers.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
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
        Sheet = 30
    }

    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum LevelUserTypeEnum
    {
        Invalid = 0,
        Unknown = 1,
        Normal = 2,
        InsertedStorey = 3,
        TopStorey = 4,
        Mezzanin = 5,
        CrawlSpace = 6,
        Parterre = 7
    }

    [global::System.Runtime.InteropServices.ComVisible(false)]
    public enum LocationImageTypeEnum
    {
        Location3D = 0,
        Location2DNear = 1,
        Location2DOverview = 2
    }
}
