/*
 * Declares the plain data shapes shared by the plugin: field-only classes and structs, interfaces
 * for converters, credential and token stores and async producers, and enums whose numeric values
 * are fixed by position or by explicit assignment. None of the types holds logic. Reference-type
 * fields start as null, false or zero unless set, so a reader must expect unset members. Many enum
 * members take their values from the last explicit assignment, so inserting or reordering members
 * shifts every later value.
 */
using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

public struct Offset2D
{
    public double X;

    public double Y;
}

internal sealed class TextPair
{
    public string? First = null;

    public string? Second = null;
}

/// <summary>
/// Defines the callback shape used to invoke a function with an origin, an optional argument array
/// (the array and its items may be null) and a float array.
/// </summary>
internal delegate object FunctionInvoker(Vector3 origin, object?[]? arguments, float[] values);

internal sealed class BuildingRecord
{
    public string? Id = null;

    public string? Name = null;

    public string? Code = null;

    public string? Address = null;

    public string? City = null;

    public string? Country = null;

    public string? PostCode = null;
}

internal sealed class ElementRecord
{
    public string? Label = null;

    public double Length;

    public int StartIndex;

    public int EndIndex;

    public int PageNumber;

    public int Copies;

    public double Left;

    public double Top;
}

/// <summary>
/// Converts in both directions: FromObject takes any boxed value, including null, and ToText
/// renders a typed value as a string.
/// </summary>
internal interface IValueConverter<T>
{
    string ToText(T value);

    T FromObject(object? value);
}

internal sealed class ExportSelection
{
    public string? Name = null;

    public List<string>? Items = null;
}

/// <summary>
/// Bundles error and log handlers with credential lookup. The handler setters take nullable
/// delegates, so clearing a handler by passing null fits the signature.
/// </summary>
internal interface ICredentialStore
{
    Action<string, Exception>? GetErrorHandler();

    void SetErrorHandler(Action<string, Exception>? handler);

    Action<string>? GetLogHandler();

    void SetLogHandler(Action<string>? handler);

    string GetCurrentKey();

    void SetCurrentKey(string key);

    TextPair FindCredential(string key);

    /// <summary>
    /// The factory takes two strings and may return null, so callers of GetOrCreateCredential must
    /// handle a null result.
    /// </summary>
    TextPair? GetOrCreateCredential(string key, string userName, Func<string, string, TextPair?> factory);

    string FormatCredential(TextPair credential);
}

internal sealed class Margins
{
    public double Left;

    public double Top;

    public double Right;

    public double Bottom;
}

public struct Size2D
{
    public double Width;

    public double Height;
}

internal sealed class StatusEventArgs : EventArgs
{
    public bool IsCancelled = false;

    public bool IsCompleted = false;
}

/// <summary>
/// The bounding box defaults to zero on every edge, so an unset placement looks like a zero-size
/// box at the origin rather than a missing one.
/// </summary>
internal sealed class GeoPlacement
{
    public string? Name = null;

    public string? Code = null;

    public double MinX = 0.0;

    public double MinY = 0.0;

    public double MaxX = 0.0;

    public double MaxY = 0.0;

    /// <summary>
    /// These nullable values separate "not set" (null) from a real value of 0.0, which the bounding
    /// fields above cannot do.
    /// </summary>
    public double? Latitude = null;

    public double? Longitude = null;

    public double? Elevation = null;

    public double? Rotation = null;

    public double? Scale = null;
}

internal interface IAuthTokenStore
{
    string GetToken();

    void SetToken(string token);
}

internal interface IAsyncProducer<T>
{
    Task<T> RunAsync();
}

internal enum ImageFormat
{
    Unknown,
    Jpg,
    Png
}

internal sealed class SelectionEntry
{
    public string? Name = null;

    public string? Code = null;

    public string? Description = null;

    public GeoPlacement Placement = null;

    public ExportSelection Selection = null;
}

/// <summary>
/// All three lists start as null, so code that adds to a bucket must create the list first.
/// </summary>
internal sealed class ResultBuckets<T>
{
    public List<T>? Pending = null;

    public List<T>? Completed = null;

    public List<T>? Failed = null;
}
namespace Calbedex.Shared.Util
{
    /// <summary>
    /// MD5 is declared first but is explicitly 10, while the SHA members are 1 to 3. No member is
    /// 0, so default(OtpAlgorithm) has no name.
    /// </summary>
    internal enum OtpAlgorithm
    {
        MD5 = 10,
        SHA1 = 1,
        SHA256 = 2,
        SHA512 = 3
    }
}
namespace TalbeZa.SharedClientServices
{
    /// <summary>
    /// ComVisible(false) keeps this public type hidden from COM clients, as on the other public
    /// types below.
    /// </summary>
    [ComVisible(false)]
    public class Language
    {
        public string? LanguageKey = null;

        public string? LanguageValue = null;
    }
}
namespace TalbeZa.SharedCommands
{
    [ComVisible(false)]
    public class WebViewProject
    {
        public string? Name = null;

        public bool HasFreeBIM = false;

        public bool IsFavorited = false;

        public int ID = 0;

        public string? PhotoURL = null;
    }
}
namespace PluginCore.Interfaces
{
    internal interface IModelValidationCommands
    {
        void Clash(string request);
    }

}
namespace PluginCore.RPC
{
    [ComVisible(false)]
    public enum CaptureElementTypeEnum
    {
        Invalid,
        Pointcloud,
        Image360,
        Image2D
    }

    [ComVisible(false)]
    public enum ProductTypeEnum
    {
        CalbedexBuild,
        CalbedexFM,
        CalbedexApartment
    }

    [ComVisible(false)]
    public class ProductItem
    {
        public ProductTypeEnum Type = ProductTypeEnum.CalbedexBuild;

        public string? Name = null;

        public string? ItemId = null;

        /// <summary>
        /// This field and the two other DataMember fields are marked not required, so they may be
        /// absent from incoming data.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string? SoldUnitId = null;

        public bool IsFavorite = false;

        public string? PhotoUrl = null;

        public int SiteUserId = 0;

        public bool Blocked = false;

        public bool HasFreeBim = false;

        public bool UserIsFreeBimAdmin = false;

        public bool MFARequired = false;

        [DataMember(IsRequired = false)]
        public bool IsInvitation = false;

        [DataMember(IsRequired = false)]
        public bool IsOwnerPortalUser = false;

        /// <summary>
        /// default(DateTime) is DateTime.MinValue, which stands for a date that was never set.
        /// </summary>
        public DateTime LastUseDate = default(DateTime);

        public string? Link = null;
    }

    /// <summary>
    /// The values are sparse. Documentation is 4 and BuildingInspection jumps to 6, leaving 5
    /// unused. The block that follows runs from UserAdministration = 7 to Location = 18.
    /// </summary>
    [ComVisible(false)]
    public enum CalbedexFmModuleEnum
    {
        Unknown,
        BuildingArchive,
        SpaceManagement,
        LeaseManagement,
        Documentation,
        BuildingInspection = 6,
        UserAdministration,
        BuildingParts,
        PreventiveMaintenance,
        Energy,
        EvacuationPlan,
        HelpDesk,
        Economy,
        CompanyAdministration,
        Projects,
        Dashboard,
        InventoryManagement,
        Location,
        /// <summary>
        /// A second block starts here, BIMDocumentationStd = 50 through HelpDeskPro = 55.
        /// </summary>
        BIMDocumentationStd = 50,
        BIMDocumentationPro,
        OaMStd,
        OaMPro,
        HelpDeskStd,
        HelpDeskPro,
        /// <summary>
        /// AwsAdministration = 97, so Settings is 98 and System is 99.
        /// </summary>
        AwsAdministration = 97,
        Settings,
        System
    }

    /// <summary>
    /// Revit through Tekla are 1 to 4, the same as CADServiceCommandsCADProgramEnum. No member is
    /// 0, so an unassigned field of this type holds an unnamed value.
    /// </summary>
    [ComVisible(false)]
    public enum CADProgramEnum
    {
        Revit = 1,
        ArchiCAD,
        Navisworks,
        Tekla
    }

    [ComVisible(false)]
    public enum CADModulesEnum
    {
        /// <summary>
        /// Starts at 1, so Upload is 2 and ModelValidation is 5. The value 0 has no name.
        /// </summary>
        Comments = 1,
        Upload,
        ClashDetection,
        ModelSelection,
        ModelValidation
    }

    [ComVisible(false)]
    public enum CADServiceCommandsCADProgramEnum
    {
        Revit = 1,
        ArchiCAD,
        Navisworks,
        Tekla
    }

    /// <summary>
    /// Drawing through Elevation are 0 to 5, then Section = 20 with Detail 21, and Sheet = 30.
    /// </summary>
    [ComVisible(false)]
    public enum DrawingTypeEnum
    {
        Drawing,
        FloorPlan,
        CeilingPlan,
        EngineeringPlan,
        AreaPlan,
        Elevation,
        Section = 20,
        Detail,
        Sheet = 30
    }

    [ComVisible(false)]
    public enum LocationImageTypeEnum
    {
        Location3D,
        Location2DNear,
        Location2DOverview
    }

    [ComVisible(false)]
    public enum AssetTypeEnum
    {
        /// <summary>
        /// Runs from 1 to 5, so the default value 0 is not a named asset type.
        /// </summary>
        Document = 1,
        Drawing,
        Model,
        Building,
        Area
    }

    [ComVisible(false)]
    public enum ApplicationTypeEnum
    {
        /// <summary>
        /// Every value is explicit, so reordering members does not change them.
        /// </summary>
        Unknown = 0,
        CalbedexQA = 1,
        CalbedexBV = 2,
        CalbedexFM = 3,
        CalbedexBP = 4,
        CalbedexFreeBIM = 5,
        PureBIM = 666,
    }

    [ComVisible(false)]
    public enum CameraProjectionTypeEnum
    {
        None,
        Perspective,
        Orthographic
    }

    [ComVisible(false)]
    public enum BuildMarkupShapeTypeEnum
    {
        /// <summary>
        /// Cloud = 1 and each member counts up from there, so Text is 10. LineMeasurement is set to
        /// 12, leaving 11 unused, and Stamp and Polygon follow as 13 and 14.
        /// </summary>
        Cloud = 1,
        Rectangle,
        Circle,
        Triangle,
        Line,
        Arrow,
        TwoHeadedArrow,
        Pen,
        Highlight,
        Text,
        LineMeasurement = 12,
        Stamp,
        Polygon
    }

    [ComVisible(false)]
    public enum CommentStatusTypeEnum
    {
        open,
        closed
    }

    [ComVisible(false)]
    public enum BoxCommentResponsibleEnum
    {
        Global,
        Request,
        CommunicationChannel,
        ReviewPackage
    }

    [ComVisible(false)]
    public enum CommentTypeUsageEnum
    {
        Undefined,
        Normal,
        Checklist,
        BoxReview,
        BoxApproval,
        Handover,
        SafetyObservation,
        SafetyIssue,
        SoldUnitObservation,
        BoxReviewBCF,
        GlobalFlowReview,
        DailyLog,
        SafetyGoodPractice,
        BoxFile
    }

    /// <summary>
    /// HasBeenActioned is 2 and ShallBeActioned is set to 4, so 3 is unused. Closed_Approved is 5
    /// and the rest count up to Closed = 9.
    /// </summary>
    [ComVisible(false)]
    public enum CommentGroupFlowStatusTypeEnum
    {
        Undefined,
        New,
        HasBeenActioned,
        ShallBeActioned = 4,
        Closed_Approved = 5,
        Closed_Rejected,
        NotActioned,
        Active,
        Closed
    }

    [ComVisible(false)]
    public enum BuildingStatusEnum
    {
        /// <summary>
        /// InvalidValue takes 0, so a default BuildingStatusEnum reads as invalid rather than
        /// Empty.
        /// </summary>
        InvalidValue,
        Empty,
        ProcessingModels,
        ProcessingPreview,
        AwaitingAcceptance,
        ProcessingFull,
        Failed,
        Ready
    }

    [ComVisible(false)]
    public enum LevelUserTypeEnum
    {
        /// <summary>
        /// Invalid takes 0, so an unassigned level type reads as invalid and is not confused with
        /// Unknown, which is 1.
        /// </summary>
        Invalid,
        Unknown,
        Normal,
        InsertedStorey,
        TopStorey,
        Mezzanin,
        CrawlSpace,
        Parterre
    }
}
