/*
 * Holds several helpers for preparing and sending an export upload. ItemFilter walks a tree of
 * document items and keeps those whose 2D bounds pass a filter. NotifyingCollection relays
 * property changes of its items as one ItemChanged event. BoxFileMapper turns a drawing and its
 * optional stored box-file data into an upload file record. UploadClient builds versioned "File"
 * RPC parameters for form fields and file data.
 */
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
    /// Returns a flat list, so nested categories come back merged into one level; an empty input
    /// gives an empty list.
    /// </summary>
    public static List<DocumentItem> FilterItems(List<DocumentItem> s, Bounds2D obj)
    {
        List<DocumentItem> list = new List<DocumentItem>();
        foreach (DocumentItem item in s)
        {
            // These two kinds are kept whatever the bounds are and are never tested against the
            // filter.
            if (item is ProjectSettings || item is IBArithmeticOperator)
            {
                list.Add(item);
                continue;
            }

            if (item is CategoryElement)
            {
                CategoryElement categoryElement = item as CategoryElement;
                // The category itself is not added, only those of its children that pass, filtered
                // by the same rules recursively.
                list.AddRange(FilterItems(categoryElement.Elements, obj));
            }
            else
            {
                // A new Bounds2D is filled by the item through LoadData and then tested, so the
                // filter sees only that item's own data.
                Bounds2D ser = new Bounds2D();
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
        // Sets the eight default columns, in this order.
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

/// <summary>
/// Subscribes to each added item and unsubscribes from each removed one, so ItemChanged fires only
/// for items currently held.
/// </summary>
public sealed class NotifyingCollection<T> : ObservableCollection<T> where T : INotifyPropertyChanged
{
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

    /// <summary>
    /// Raised with the collection as sender; the changed item and the property name travel in the
    /// ExportEventArgs.
    /// </summary>
    public ExportEventHandler ItemChanged;

    public EventHandler Cleared;

    private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        ItemChanged?.Invoke(this, new ExportEventArgs(sender, e.PropertyName));
    }


    /// <summary>
    /// Items go in through Add, so each one is subscribed as it enters.
    /// </summary>
    public NotifyingCollection(List<T> items)
    {
        foreach (T item in items)
            Add(item);
    }

    /// <summary>
    /// A reset event carries no OldItems, so the handlers must be detached here or cleared items
    /// would keep raising ItemChanged.
    /// </summary>
    protected override void ClearItems()
    {
        foreach (T item in Items)
        {
            item.PropertyChanged -= Item_PropertyChanged;
        }

        // Raised before the base clear, so handlers still see the old items.
        Cleared?.Invoke(this, EventArgs.Empty);

        base.ClearItems();
    }
}


internal sealed class ExportResultEventArgs : EventArgs
{
    private PluginWeb_ExportResult eventFile;
    /// <summary>
    /// Writes fileID onto the result itself; a null or non-empty fileID also sets ProcessingFile to
    /// true.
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

        // With no stored box name, a drawing named "Tower" gets the file name "Tower.ifc".
        fileResult.FileName = string.IsNullOrEmpty(value?.ExistingBoxName) ? elem.Name + ".ifc" : value.ExistingBoxName;
        // Falls back to the folder guid when no external ID is stored.
        fileResult.ExternalID = string.IsNullOrEmpty(value?.ExternalID) ? folderGuid : value.ExternalID;
        fileResult.Version = string.IsNullOrEmpty(value?.Version) ? null : value.Version;
        fileResult.ExistingBoxName = value?.ExistingBoxName ?? string.Empty;
        fileResult.ParentGuid = string.Empty;

        // -1 stands for no folder, and in that case Path is emptied. A null value also gives
        // FolderID -1 and an emptied Path.
        fileResult.FolderID = value?.FolderID ?? -1;
        fileResult.Path = (value?.FolderID ?? -1) == (-1) ? string.Empty : value?.Path;
        fileResult.SelectableStatusKeyValues = value?.SelectableStatusKeyValues;
        fileResult.MasterID = value?.MasterID ?? null;
        fileResult.AreaFileID = value?.AreaFileID ?? null;

        // A drawing with no element type file is sent as an area file; any other drawing is sent
        // as a Revit file.
        fileResult.FileAssetType = elem.GetElementTypeFile() == null ? ExportItemKind.AreaFile : ExportItemKind.RevitFile;
        fileResult.SheetNumber = elem.SheetNumber;
        fileResult.ToolTipRooms = string.Empty;

        // Never left null; a missing value gives an empty property list.
        fileResult.Properties = value?.Properties ?? new List<CAD_BoxProperty>();
        return fileResult;
    }
}

[ComVisible(false)]
public class UploadClient : CalbedexServiceRequest
{
    /// <summary>
    /// Protected so a subclass can change the version that CreateRequest stamps on every request.
    /// </summary>
    protected int requestVersion = 1;
    public UploadClient(string dictionaryName) : base(dictionaryName, false)
    {
    }
    protected RequestParameter CreateRequest(string name)
    {
        return new RequestParameter(name, requestVersion);
    }
    /// <summary>
    /// The first argument is sent under "Name" and the second under "Data".
    /// </summary>
    public void AddFormField(string str, string name)
    {
        this.SetRPCParameter(CreateRequest("File").Add("Name", str).Add("Data", name));
    }

    public void AddFileField(byte[] file, string name, string uploadID, string externalID)
    {
        this.SetRPCParameter(CreateRequest("File").AddData("Ovr", file).Add("Name", name).Add("UploadID", uploadID).Add("ExternalID", externalID));
    }

    /// <summary>
    /// Adds the part index and total size to the same fields that AddFileField sends, but sends no
    /// ExternalID; AddFileWithMetadata sends all of these.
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
