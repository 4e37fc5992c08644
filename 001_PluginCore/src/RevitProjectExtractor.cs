/*
 * Reads a Revit Document and turns its views, levels, rooms, IFC export configurations and project
 * information into upload models for IImportSource. Most queries walk
 * RevitElementHelper.GetHasSupportedExportViews with thermal views and templates included, and
 * views are matched across methods by UniqueId. GetRooms builds the single project record from
 * GetDataItems, GetLevels and GetSheets. GetViewNames and the image export run their Revit calls
 * through UiDispatcher.ExecuteAction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using BIM.IFC.Export.UI;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

public sealed class RevitProjectExtractor : IImportSource
{
    /// <summary>
    /// Set once by the constructor and read by every query except GetDataItems.
    /// </summary>
    private Document document;

    public RevitProjectExtractor(Document document)
    {
        this.document = document;
    }

    /// <summary>
    /// Get the levels from the document.
    /// </summary>
    /// <returns></returns>
    public List<Level2> GetLevels()
    {
        List<Level2> levels = new List<Level2>();
        Autodesk.Revit.DB.View activeView = RevitElementHelper.GetActiveView(document);
        // Walks GetViews, not the export-view filter, so this list can hold views that the other
        // methods skip.
        foreach (Autodesk.Revit.DB.View view in RevitElementHelper.GetViews(document))
        {
            Level2 level = new Level2();
            level.Name = view.Name;
            // Id holds the integer element id as text, while Guid holds the UniqueId used for
            // matching elsewhere.
            level.SetId(view.Id.IntegerValue.ToString());
            level.Guid = view.UniqueId;
            // Views are compared by UniqueId; when there is no active view, every entry is marked
            // inactive.
            level.SetIsActive(activeView != null && view.UniqueId == activeView.UniqueId);
            levels.Add(level);
        }
        return levels;
    }

    /// <summary>
    /// Get the view names from the document.
    /// </summary>
    /// <returns></returns>
    public List<string> GetViewNames()
    {
        List<string> viewNames = new List<string>();

        // viewNames is replaced inside the action, so the list returned is the one built there
        // only if ExecuteAction has run the action by the time it returns; otherwise the empty
        // list is returned.
        UiDispatcher.ExecuteAction(new Action(() =>
        {
            var views = RevitElementHelper.GetHasSupportedExportViews(document, includeThermalView: true, includeTemplates: true);
            // The flags request full names, underscores turned into dashes and names made unique.
            viewNames = RevitElementHelper.GetViewNames(views, onlyJustNames: false, convertUnderscoreToDash: true, ensureUnique: true);
        }), null);

        return viewNames;
    }

    public List<XElement> ParseXml(out Vector3 origin, out double angle)
    {
        return ProjectHelper.GetProjectElements(document, out origin, out angle);
    }

    /// <summary>
    /// Returns the named parameter's value as text for the export view whose UniqueId equals
    /// viewId. An unknown view, a missing parameter or an exception while reading the value all end
    /// in an empty string; the exception is logged and not rethrown.
    /// </summary>
    public string ResolvePath(string viewId, string parameterName)
    {
        foreach (Autodesk.Revit.DB.View view in RevitElementHelper.GetHasSupportedExportViews(document, includeThermalView: true, includeTemplates: true))
        {
            if (view.UniqueId != viewId)
            {
                continue;
            }

            if (view.ParametersMap.Contains(parameterName))
            {
                try
                {
                    return RevitElementHelper.GetParameterValue(view.ParametersMap[parameterName], document);
                }
                catch (Exception ex)
                {
                    // The log text gets the parameter name, the view name and the view's runtime
                    // type.
                    Logger.LogService().LogError(string.Format(ResourceStrings.GetString(446017320), parameterName, view.Name, view.GetType()), ex, false, true);
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Produces one ExportOptions per export view. Sheets also get their sheet number as
    /// Description and their included viewports as items, while every other view gets null for
    /// both.
    /// </summary>
    public List<ExportOptions> GetExportOptions()
    {
        List<ExportOptions> exportOptions = new List<ExportOptions>();
        foreach (Autodesk.Revit.DB.View view in RevitElementHelper.GetHasSupportedExportViews(document, includeThermalView: true, includeTemplates: true))
        {
            string sheetNumber = null;
            List<WebPayloadModel> viewports = null;
            ViewSheet sheet = view as ViewSheet;
            if (sheet != null)
            {
                sheetNumber = sheet.SheetNumber;
                viewports = new List<WebPayloadModel>();
                foreach (ViewSheetSource.SheetViewPicker.ViewportEntry entry in ViewSheetSource.SheetViewPicker.GetViewports(sheet, false))
                {
                    if (entry.IsIncluded)
                    {
                        WebPayloadModel payload = new WebPayloadModel();
                        payload.Name = entry.View.Name;
                        // Tag is the UniqueId of the level that generated the viewport's view, or
                        // null when that view has no level.
                        payload.Tag = entry.View.GenLevel?.UniqueId;
                        payload.SetPayloadText(entry.Position.ToString());
                        payload.Guid = entry.Viewport.UniqueId;
                        viewports.Add(payload);
                    }
                }
            }

            ExportOptions option = new ExportOptions();
            option.Guid = view.UniqueId;
            // Title holds the element id as text, while Guid holds the UniqueId.
            option.SetTitle(view.Id.IntegerValue.ToString());
            option.Name = view.Name;
            option.Description = sheetNumber;
            option.SetItems(viewports);
            exportOptions.Add(option);
        }
        return exportOptions;
    }

    /// <summary>
    /// Get the configurations names for the document.
    /// </summary>
    /// <returns></returns>
    public List<CloudDataItem> GetDataItems()
    {
        List<CloudDataItem> exportConfigurations = new List<CloudDataItem>();

        // Built-in configurations are added before saved ones, and one item is made per map value.
        IFCExportConfigurationsMap map = new IFCExportConfigurationsMap();
        map.AddBuiltInConfigurations();
        map.AddSavedConfigurations();
        foreach (IFCExportConfiguration item in map.Values)
        {
            // Guid is the hash of the configuration name, so two configurations with the same name
            // get the same Guid.
            exportConfigurations.Add(new CloudDataItem
            {
                Name = item.Name,
                Guid = item.Name.GetHashCode().ToString()
            });
        }
        return exportConfigurations;
    }

    /// <summary>
    /// Get the levels that the views are generated from.
    /// </summary>
    /// <returns></returns>
    public List<LevelRecord> GetLevelRecords()
    {
        List<LevelRecord> locationInfos = new List<LevelRecord>();

        foreach (Autodesk.Revit.DB.View view in RevitElementHelper.GetHasSupportedExportViews(document, includeThermalView: true, includeTemplates: true))
        {
            var generatingElement = view.GenLevel;
            // Views with no generating level add no record.
            if (generatingElement == null)
            {
                continue;
            }

            // Checks if a location info with the same GenLevel ID is already in 'locationInfos'.
            // This will happen in revit if another view is based on a view.
            if (locationInfos.Find(l => l.GenElementId() == view.GenLevel.UniqueId) == null)
            {
                // The first view found for a level supplies ViewId; later views on the same level
                // are dropped by the check above.
                LevelRecord locationInfo = new LevelRecord();
                locationInfo.SetGenElementId(view.GenLevel.UniqueId);
                locationInfo.Name = view.GenLevel.Name;
                locationInfo.SetViewId(view.UniqueId);
                // Revit keeps elevations in feet, so the value goes through ConvertFeetToMetres
                // before it is stored.
                locationInfo.SetElevation(UnitConversion.ConvertFeetToMetres(view.GenLevel.Elevation));
                locationInfo.SetImageUrl(null);
                locationInfos.Add(locationInfo);
            }
        }

        return locationInfos;
    }

    /// <summary>
    /// Extract the project information from the document.
    /// </summary>
    /// <returns></returns>
    public List<ProjectRecord> GetRooms()
    {
        List<ProjectRecord> files = new List<ProjectRecord>();
        // The document yields exactly one record; its configurations, tree members and package
        // folders come from the three calls below.
        ProjectRecord file = new ProjectRecord();
        file.Guid = document.ProjectInformation.UniqueId.ToString();
        file.Name = ProjectHelper.GetTitle(document);
        file.SetRelativePath(ProjectHelper.GetUniqueIdentifier(document));
        file.SetConfigurations(GetDataItems());
        file.SetTreeMembers(GetLevels());
        file.SetPackageFolders(GetSheets());
        files.Add(file);
        return files;
    }

    /// <summary>
    /// Gets the vector used to adjust North coordinates
    /// </summary>
    /// <returns></returns>
    public Vector3 GetNorthCoordinateAdjustment()
    {
        // Negates the project north correction, so adding this vector undoes that correction.
        return -(ProjectHelper.GetProjectNorthCorrection(document));
    }

    /// <summary>
    /// Get Rooms.
    /// </summary>
    /// <returns></returns>
    public List<RoomRecord> GetSheets()
    {
        // Collects every Room instance, with element types excluded, as one RoomRecord each.
        List<RoomRecord> packageFolders = new List<RoomRecord>();

        FilteredElementCollector collector = new FilteredElementCollector(document);
        collector.OfCategory(BuiltInCategory.OST_Rooms);
        foreach (Room room in collector.WhereElementIsNotElementType())
        {
            RoomRecord record = new RoomRecord();
            record.Guid = room.UniqueId;
            record.Name = room.Name;
            // A room with no level gets a null LevelGuid.
            record.SetLevelGuid(room.Level?.UniqueId);
            // The created phase is stored as the text of its ElementId.
            record.SetCreatedPhase(room.CreatedPhaseId.ToString());
            packageFolders.Add(record);
        }
        return packageFolders;
    }

    /// <summary>
    /// Get view image from Revit project.
    /// </summary>
    /// <returns></returns>
    public LocationImageBundle GetLocationImage(string viewId)
    {
        // A view id that matches nothing gives no image.
        var view = RevitElementHelper.GetHasSupportedExportViews(document, includeThermalView: true, includeTemplates: true).
            FirstOrDefault(f => f.UniqueId == viewId);

        LocationImageBundle bundle = new LocationImageBundle();
        // ExportViewImage runs only for a matching view; otherwise Image stays null.
        bundle.Image = view == null ? null : ExportViewImage(view);
        bundle.Attributes = null;
        return bundle;
    }

    private PostLocationImage ExportViewImage(Autodesk.Revit.DB.View view)
    {
        var path = CadTempStorage.CreateUniqueFileName("img.png");
        // Requests a 512-pixel PNG fitted horizontally, limited by ExportRange to the view set
        // just below.
        ImageExportOptions imageOptions = new ImageExportOptions
        {
            PixelSize = 512,
            FilePath = path,
            ZoomType = ZoomFitType.FitToPage,
            FitDirection = FitDirectionType.Horizontal,
            HLRandWFViewsFileType = ImageFileType.PNG,
            ShadowViewsFileType = ImageFileType.PNG,
            ImageResolution = ImageResolution.DPI_600,
            ExportRange = ExportRange.SetOfViews
        };

        imageOptions.SetViewsAndSheets(new List<ElementId> { view.Id });

        // Addon in filename for views
        var workaround = ImageExportOptions.GetFileName(document, view.Id);

        // Workaround with event handling.
        UiDispatcher.ExecuteAction(new Action(() => {
            // The export is run through the dispatcher, and the file is read after ExecuteAction
            // returns.
            document.ExportImage(imageOptions);
        }), null);

        // With path tmp\a.png and an added text of -v1, the file read is tmp\a-v1.png.
        var imagePath = System.IO.Path.Combine(
            System.IO.Path.GetDirectoryName(path),
            System.IO.Path.GetFileNameWithoutExtension(path) +
            workaround +
            System.IO.Path.GetExtension(path));

        var bytes = System.IO.File.ReadAllBytes(imagePath);

        // Once the bytes are read, the temporary image is deleted, so only the returned data keeps
        // the image.
        System.IO.File.Delete(imagePath);

        // FileName is fixed to img.png and does not follow the temporary file name.
        PostLocationImage location = new PostLocationImage
        {
            Data = bytes,
            FileName = "img.png",
            Type = LocationImageTypeEnum.Location3D
        };

        return location;
    }

    /// <summary>
    /// Finds the property in file whose id equals propertyId, then the dropdown entry whose Key
    /// equals value converted to int. Only when propertyId is -997 does it look for the view whose
    /// UniqueId equals entry.Id, and it returns true when that view's detail level is not Fine. Any
    /// other id, or no matching view, gives false.
    /// </summary>
    public bool IsFineDetail(object value, int propertyId, PluginWeb_File file)
    {
        // The property and its dropdown must exist, and when propertyId is -997 a matching entry
        // must too, since the code reads entry.Id without a null check.
        CAD_DropdownEntry entry = file.Properties
            .Find(p => p.PropertyDefinitionMasterID == propertyId)
            .DropdownValue.Entries
            .Find(e => e.Key == Convert.ToInt32(value));

        if (propertyId == -997)
        {
            foreach (Autodesk.Revit.DB.View view in RevitElementHelper.GetViews(document))
            {
                if (view.UniqueId == entry.Id)
                {
                    return view.DetailLevel != ViewDetailLevel.Fine;
                }
            }
        }
        return false;
    }
}
