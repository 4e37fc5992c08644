using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Xml.Linq;

using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;
using Autodesk.Revit.DB;

internal static class ItemFilter
{
    /// <summary>
    /// Recursive filter. ProjectSettings and IBArithmeticOperator items are always kept,
    /// CategoryElement items are replaced by their filtered children, and every other item is kept
    /// only if its loaded bounds pass obj. Items come out in input order, and an empty list gives
    /// an empty result.
    /// </summary>
    public static List<DocumentItem> FilterItems(List<DocumentItem> s, BoundingBox4 obj)
    {
        List<DocumentItem> list = new List<DocumentItem>();
        foreach (DocumentItem item in s)
        {
            // These are kept before any bounds are loaded, so they never reach LoadData.
            if (item is ProjectSettings || item is IBArithmeticOperator)
            {
                list.Add(item);
                continue;
            }

            if (item is CategoryElement)
            {
                CategoryElement categoryElement = item as CategoryElement;
                // The category itself is not added, only the children that pass.
                list.AddRange(FilterItems(categoryElement.Elements, obj));
            }
            else
            {
                BoundingBox4 ser = new BoundingBox4();
                item.LoadData(ser);
                if (obj.CheckObjectPassFilter(ser)) list.Add(item);
            }
        }
        return list;
    }
}

internal class DefaultPipeline : ColumnProvider
{
    public DefaultPipeline()
    {
        SetColumns(new List<BoxProperty>
        {
            new NamePropertyDefinition(),
            new TypePropertyDefinition(),
            new CategoryPropertyDefinition(),
            new LevelPropertyDefinition(),
            new DocumentPropertyDefinition(),
            new DisciplinePropertyDefinition(),
            new StatusPropertyDefinition(),
            new VersionPropertyDefinition()
        });
    }
}

public sealed class NotifyingCollection<T> : ObservableCollection<T> where T : INotifyPropertyChanged
{
    /// <summary>
    /// Subscriptions follow collection changes so that ItemChanged fires for current members only.
    /// Removal unsubscribes, which stops removed items from raising events.
    /// </summary>
    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        base.OnCollectionChanged(e);
        if (e.NewItems != null)
        {
            foreach (INotifyPropertyChanged item in e.NewItems)
            {
                item.PropertyChanged += Item_PropertyChanged;
            }
        }
        if (e.OldItems != null)
        {
            foreach (INotifyPropertyChanged item in e.OldItems)
            {
                item.PropertyChanged -= Item_PropertyChanged;
            }
        }
    }

    public ExportEventHandler ItemChanged;

    public EventHandler Cleared;

    private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        ItemChanged?.Invoke(this, new ExportEventArgs(sender, e.PropertyName));
    }


    /// <summary>
    /// Items go through Add one by one so each of them is subscribed through OnCollectionChanged.
    /// </summary>
    public NotifyingCollection(List<T> items)
    {
        foreach (T item in items)
            Add(item);
    }

    /// <summary>
    /// Clear raises a Reset with no OldItems, so handlers are detached here by hand first. Cleared
    /// fires while the items are still present.
    /// </summary>
    protected override void ClearItems()
    {
        foreach (T item in Items)
        {
            item.PropertyChanged -= Item_PropertyChanged;
        }

        Cleared?.Invoke(this, EventArgs.Empty);

        base.ClearItems();
    }
}


internal sealed class ExportResultEventArgs : EventArgs
{
    private PluginWeb_ExportResult eventFile;
    /// <summary>
    /// The file id is written onto the passed result object itself, and any non-empty id marks it
    /// as processing.
    /// </summary>
    public ExportResultEventArgs(PluginWeb_ExportResult resualt, String fileID = "")
    {
        this.SetResult(resualt);
        resualt.FileID = fileID;
        if (fileID != string.Empty)
            resualt.ProcessingFile = true;
    }

    public PluginWeb_ExportResult GetResult()
    {
        var temp = this.eventFile;
        return temp;
    }

    public void SetResult(PluginWeb_ExportResult value)
    {
        this.eventFile = value;
    }
}
internal sealed class BoxFileMapper : FileUploadBuilder<DrawingInfo3>
{
    public override PluginWeb_File CreateFile(DrawingInfo3 elem, CAD_BoxFile value, string folderGuid, MainUploadModel model)
    {
        PluginWeb_File fileResult = new PluginWeb_File()
        {
            Name = elem.Name,
            Guid = elem.Guid,
            ViewID = elem.GetActiveViewID()
        };

        // Without an existing box name, the file name is the element name plus ".ifc". Without an
        // external id, the folder guid is used.
        fileResult.FileName = string.IsNullOrEmpty(value?.ExistingBoxName) ? elem.Name + ".ifc" : value.ExistingBoxName;
        fileResult.ExternalID = string.IsNullOrEmpty(value?.ExternalID) ? folderGuid : value.ExternalID;
        fileResult.Version = string.IsNullOrEmpty(value?.Version) ? null : value.Version;
        fileResult.ExistingBoxName = value?.ExistingBoxName ?? string.Empty;
        fileResult.ParentGuid = string.Empty;

        // -1 stands for no folder, and in that case Path is emptied. A null value also gives
        // FolderID -1, but Path then gets null from the null-conditional.
        fileResult.FolderID = value?.FolderID ?? -1;
        fileResult.Path = value?.FolderID == (-1) ? string.Empty : value?.Path;
        fileResult.SelectableStatusKeyValues = value?.SelectableStatusKeyValues;
        fileResult.MasterID = value?.MasterID ?? null;
        fileResult.AreaFileID = value?.AreaFileID ?? null;

        // Elements with no type file are sent as area files.
        fileResult.FileAssetType = elem.GetElementTypeFile() == null ? ExportItemKind.AreaFile : ExportItemKind.RevitFile;
        fileResult.SheetNumber = elem.SheetNumber;
        fileResult.ToolTipRooms = string.Empty;

        fileResult.Properties = value?.Properties ?? new List<CAD_BoxProperty>();
        return fileResult;
    }
}

[ComVisible(false)]
public class UploadClient : CalbedexServiceRequest
{
    protected int requestVersion = 1;
    public UploadClient(string dictionaryName) : base(dictionaryName, false)
    {
    }
    protected RequestParameter CreateRequest(string name)
    {
        return new RequestParameter(name, requestVersion);
    }
    public void AddFormField(string str, string name)
    {
        this.SetRPCParameter(CreateRequest("File").Add("Name", str).Add("Data", name));
    }

    /// <summary>
    /// The bytes are sent under the "Ovr" field of a "File" request at requestVersion.
    /// </summary>
    public void AddFileField(byte[] file, string name, string uploadID, string externalID)
    {
        this.SetRPCParameter(CreateRequest("File").AddData("Ovr", file).Add("Name", name).Add("UploadID", uploadID).Add("ExternalID", externalID));
    }

    /// <summary>
    /// For part uploads each part carries its index and the total size so that it can be tied to
    /// the same UploadID.
    /// </summary>
    public void AddFileWithSize(byte[] file, string name, string uploadID, long filePart, long totalFileSize)
    {
        this.SetRPCParameter(CreateRequest("File").AddData("Ovr", file).Add("Name", name).Add("UploadID", uploadID).Add("FilePart", filePart).Add("TotalFileSize", totalFileSize));
    }

    public void AddFileWithMetadata(byte[] file, string name, string uploadID, long filePart, long totalFileSize, string externalID)
    {
        this.SetRPCParameter(CreateRequest("File").AddData("Ovr", file).Add("Name", name).Add("UploadID", uploadID).Add("FilePart", filePart).Add("TotalFileSize", totalFileSize).Add("ExternalID", externalID));
    }
}

public class ProjectedRegion : DisplayNameBase
{
    private bool isScaled;
    public bool IsVisible;
    public bool IsLocked;
    public string Label;
    public string Description;
    public string Code;
    protected BoundingBoxUV UvBox;
    public XYZ UAxis;
    public XYZ VAxis;
    public XYZ Origin;
    public double? Offset;
    public string Tag;
    public string Category;
    public string Reference;
    public string Comment;
    private XYZ normal;
    public int Scale = 1;
    public List<RegionVertex> Vertices = new List<RegionVertex>();

    public ProjectedRegion(String name, String tag, BoundingBoxUV bounds, XYZ origin_, XYZ uAxis_,
        XYZ vAxis_, Double? offset_) : base(name)
    {
        this.UvBox = bounds;
        this.Origin = origin_;
        this.UAxis = uAxis_;
        this.VAxis = vAxis_;
        this.Offset = offset_;
        this.Tag = tag;
    }

    public ProjectedRegion(String name, String tag, BoundingBoxUV bounds, XYZ origin_, XYZ uAxis_,
        XYZ vAxis_, Double? offset_, XYZ axisT) : this(name, tag, bounds, origin_, uAxis_
            , vAxis_, offset_)
    {
        this.SetNormal(axisT);
    }

    public override String GetTypeName()
    {
        return "Area";
    }

    public bool IsScaled()
    {
        return this.isScaled;
    }

    private void SetScaled(bool value)
    {
        this.isScaled = value;
    }

    public XYZ GetNormal()
    {
        var temp = this.normal;
        return temp;
    }

    private void SetNormal(XYZ value)
    {
        this.normal = value;
    }

    public BoundingBoxUV GetUvBox()
    {
        return this.UvBox;
    }

    /// <summary>
    /// Maps a model-space point in feet to (u, v) in this region's plane; a result of (1, 0) means
    /// the point sits one UAxis length from Origin along UAxis.
    /// </summary>
    public Point2D2 ProjectToUv(XYZ position)
    {
        // The axes and Origin are compared in meters, so the feet input is converted before any
        // subtraction.
        XYZ p = RevitUnits.FeetToMeters(position);
        // Components are rotated (X,Y,Z) to (Y,Z,X) before subtracting Origin; the axes and Origin
        // must be stored in that same rotated frame or u and v mix up.
        XYZ absolutOffset = new XYZ(p.Y, p.Z, p.X);
        absolutOffset -= Origin;
        // Dividing by the squared length keeps u in axis units even when UAxis is not unit length,
        // e.g. UAxis (2,0,0) and offset (4,0,0) give u = 2. A zero-length axis divides by zero and
        // gives NaN.
        double u = UAxis.DotProduct(absolutOffset) / UAxis.DotProduct(UAxis);
        double v = VAxis.DotProduct(absolutOffset) / VAxis.DotProduct(VAxis);
        return new Point2D2(u, v);
    }

    /// <summary>
    /// Runs only once per instance; the scaled flag blocks a second call from dividing vertices and
    /// the box again.
    /// </summary>
    public void Rescale()
    {
        if (IsScaled())
        {
            return;
        }

        // Axes grow by Scale while UV coordinates and the normal shrink by it, so u*UAxis stays
        // the same point; with Scale 1 nothing changes. Scale is an int, so 0 would make every
        // division yield infinity or NaN.
        UAxis = UAxis * Scale;
        VAxis = VAxis * Scale;
        // GetNormal() is null unless the constructor that takes axisT was used, and dividing null
        // here throws.
        SetNormal(GetNormal() / Scale);
        UvBox = new BoundingBoxUV(UvBox.Min.U / Scale, UvBox.Min.V / Scale, UvBox.Max.U / Scale, UvBox.Max.V / Scale);

        // Vertex coordinates are changed in place, so every holder of these RegionVertex objects
        // sees the rescaled values.
        foreach (RegionVertex vertex in Vertices)
        {
            vertex.UCoord = vertex.UCoord / Scale;
            vertex.VCoord = vertex.VCoord / Scale;
        }

        SetScaled(true);
    }

    /// <summary>
    /// Only Origin is moved by the export offset; the axes are written unchanged because they are
    /// directions.
    /// </summary>
    public override XElement ToXml(Vector3D offset)
    {
        XElement xElement = base.ToXml(offset);
        // The same format string is used for every axis and origin component so all three points
        // share one precision.
        string numberFormat = ResourceDecoder.GetString(1125785373);

        xElement.SetAttributeValue("SharedParameterNordeBex", DataConvert.ValueOrDefault(Label, "0000000-0000-0000-0000-000000000000"));
        xElement.SetAttributeValue("SheetNumber", DataConvert.ValueOrDefault(Description, "0000000-0000-0000-0000-000000000000"));
        xElement.SetAttributeValue("FullPath", DataConvert.ValueOrDefault(Code, "0000000-0000-0000-0000-000000000000"));
        xElement.SetAttributeValue("PointType", DataConvert.ValueOrDefault(Tag, "0000000-0000-0000-0000-000000000000"));
        xElement.SetAttributeValue("statusType", DataConvert.ValueOrDefault(Category, "0000000-0000-0000-0000-000000000000"));
        xElement.SetAttributeValue("ElemType", DataConvert.ValueOrDefault(Reference, "0000000-0000-0000-0000-000000000000"));
        XYZ placedOrigin = Origin + GlobalFieldUtility.GetTransform(offset);

        xElement.SetAttributeValue("pointA", string.Format("{0},{1},{2}",
            UAxis.X.ToString(numberFormat, CultureInfo.InvariantCulture),
            UAxis.Y.ToString(numberFormat, CultureInfo.InvariantCulture),
            UAxis.Z.ToString(numberFormat, CultureInfo.InvariantCulture)));
        xElement.SetAttributeValue("pointB", string.Format("{0},{1},{2}",
            VAxis.X.ToString(numberFormat, CultureInfo.InvariantCulture),
            VAxis.Y.ToString(numberFormat, CultureInfo.InvariantCulture),
            VAxis.Z.ToString(numberFormat, CultureInfo.InvariantCulture)));
        xElement.SetAttributeValue("pointO", string.Format("{0},{1},{2}",
            placedOrigin.X.ToString(numberFormat, CultureInfo.InvariantCulture),
            placedOrigin.Y.ToString(numberFormat, CultureInfo.InvariantCulture),
            placedOrigin.Z.ToString(numberFormat, CultureInfo.InvariantCulture)));

        // Elevation is written only when Offset has a value and is shifted by offset.Y, while the
        // other coordinates go through GlobalFieldUtility.
        if (Offset.HasValue)
        {
            xElement.SetAttributeValue("elevation", (Offset.Value + offset.Y).ToString(CultureInfo.InvariantCulture));
        }
        xElement.SetAttributeValue("Overwritte", IsVisible.ToString());
        // The attribute is omitted for an empty or whitespace Comment rather than written empty.
        if (!string.IsNullOrWhiteSpace(Comment))
            xElement.SetAttributeValue("AreaFileGuid", Comment);
        foreach (RegionVertex point in Vertices)
        {

            XElement cloud = new XElement("AreaCloudPoint");
            // Vertex coordinates are written with XElement's own invariant formatting, not with
            // numberFormat, so their precision can differ from pointA, pointB and pointO.
            cloud.SetAttributeValue("XCloudPoint", point.UCoord);
            cloud.SetAttributeValue("YCloudPoint", point.VCoord);
            cloud.SetAttributeValue("PointType", point.Tag);
            if (point.Reference != null)
            {
                cloud.SetAttributeValue("Height", DataConvert.ValueOrDefault(point.Reference, "0000000-0000-0000-0000-000000000000"));
            }
            xElement.Add(cloud);
        }
        return xElement;
    }

    public sealed class RegionVertex
    {
        public double UCoord;
        public double VCoord;
        public string Tag;
        public string Reference;
    }
}
