/*
 * Presents a Revit document as the lists an export source hands to the plugin: 3D views as models,
 * every view as a drawing (sheets also carry their plan viewports), generating levels, rooms, IFC
 * export configurations and one report section that bundles several of these. Each getter queries
 * the stored document when called, so results reflect the document at that moment and nothing is
 * cached between calls. GetViews builds its section by calling GetDataItems, GetModels and
 * GetSettingRecords. Parameter-name reading and image export run through ThreadMarshal.SendSync.
 * The location image goes through a temporary PNG file that is read back and then deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FluentValidation;
using FluentValidation.Results;

//Namespaces and classes relating to the plugin framework.
using PluginCore;
using PluginCore.RPC;
using PluginCore.Upload;
using PluginCore.Upload.RPC.Models;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BIM.IFC.Export.UI;
using System.IO.Compression;
using ElementId = Autodesk.Revit.DB.ElementId;
using Document = Autodesk.Revit.DB.Document;
using File = System.IO.File;
using Path = System.IO.Path;
using View = Autodesk.Revit.DB.View;
using Room = Autodesk.Revit.DB.Architecture.Room;

public sealed class RevitProjectDataProvider : IExportSource
{
     /// <summary>
     /// Set once by the constructor; every query in this class runs against this document.
     /// </summary>
     private Document document;
     public RevitProjectDataProvider(Document document) 
     {
          this.document = document;
     }
     public List<WebItemData> GetModels() 
     {
          var models = new List<WebItemData>();

          var activeView = RevitDocumentHelpers.GetActiveView(document);

          foreach (var view in RevitDocumentHelpers.Get3DViews(document))
          {
               var item = new WebItemData
               {
                    Name = view.Name
               };
               // The label carries the element id as a decimal string, while Guid carries the
               // UniqueId, so each model can be found either way.
               item.SetLabel(view.Id.IntegerValue.ToString());
               item.Guid = view.UniqueId;
               // Marks the view that is currently active; when there is no active view, every
               // model gets false.
               item.SetFlag(activeView != null && view.UniqueId == activeView.UniqueId);
               models.Add(item);
          }
          return models;
     }

     public List<string> GetWarnings() 
     {
          var names = new List<string>();
          
          // The lambda replaces names, so the returned list is the one it built only after
          // SendSync has run it; otherwise the empty list from above is returned.
          ThreadMarshal.SendSync(() => {
               var views = RevitDocumentHelpers.GetViews(document, true, true);
               names = RevitDocumentHelpers.GetParameterNames(views, false, true, true);
          }, null);

          return names;
     }

     public List<XElement> ReadXml(out Vector3D basePoint, out double angle) => ModelExporter.CollectBasePointData(document, out basePoint, out angle);

     /// <summary>
     /// Looks up a parameter's display value on the view with the given UniqueId, returning an
     /// empty string when no view matches, the parameter is absent, or reading it throws.
     /// </summary>
     public string ResolvePath(string uniqueId, string parameterName) 
     {
          View view = default;
          foreach (var candidate in RevitDocumentHelpers.GetViews(document, true, true)) 
          {
               view = candidate;
               if (view.UniqueId != uniqueId) 
               {
                    continue;
               }
               if (view.ParametersMap.Contains(parameterName)) 
               {
                    try 
                    {
                         return RevitDocumentHelpers.GetParameterDisplayValue(view.ParametersMap[parameterName], document);
                    }
                    catch (Exception ex) 
                    {
                         // The failure is logged and not rethrown, so the loop goes on and the
                         // method ends with an empty string.
                         ErrorLogger.GetInstance().Log(string.Format("Error occurred when reading room property (.\"{0}\"); room name = \"{1}\"; element type = {2}.", parameterName, view.Name, view.GetType()), ex, false, true);
                    }
               }
          }
          return string.Empty;
     }

     /// <summary>
     /// Yields one drawing per view; only sheets get a sheet number as Description and a list of
     /// items, while other views get null for both.
     /// </summary>
     public List<WebPluginData> GetDrawings() 
     {
          View view = default;
          var drawings = new List<WebPluginData>();
          foreach (var candidate in RevitDocumentHelpers.GetViews(document, true, true)) 
          {
               view = candidate;
               string sheetNumber = null;
               List<WebAbstractRecord> records = null;
               if (view is ViewSheet) 
               {
                    var sheet = (ViewSheet)view;
                    sheetNumber = sheet.SheetNumber;
                    records = new List<WebAbstractRecord>();
                    foreach (var item in SheetViewports.GetViewportInfos(sheet, false))
                    {
                         // Only plan viewports become records; the record's Description is the
                         // UniqueId of the view's generating level, or null when it has none.
                         if (item.IsPlan) 
                         {
                              var record = new WebAbstractRecord
                              {
                                   Name = item.View.Name,
                                   Description = item.View.GenLevel != null ? item.View.GenLevel.UniqueId : null
                              };
                              record.SetValue(item.ElementIdValue.ToString());
                              record.Guid = item.Viewport.UniqueId;
                              records.Add(record);
                         }
                    }
               }
               var drawing = new WebPluginData
               {
                    Guid = view.UniqueId
               };
               drawing.SetDisplayName(view.Id.IntegerValue.ToString());
               drawing.Name = view.Name;
               drawing.Description = sheetNumber;
               drawing.SetItems(records);
               drawings.Add(drawing);
          }
          return drawings;
     }

     /// <summary>
     /// Built-in configurations are added before saved ones, and one item is produced per entry in
     /// the map's Values.
     /// </summary>
     public List<WebDataItem> GetDataItems() 
     {
          IFCExportConfiguration ifcexportConfiguration = default;
          var configurations = new List<WebDataItem>();
          var ifcexportConfigurationsMap = new IFCExportConfigurationsMap();
          ifcexportConfigurationsMap.AddBuiltInConfigurations();
          ifcexportConfigurationsMap.AddSavedConfigurations();
          foreach (IFCExportConfiguration ifcExportConfiguration in ifcexportConfigurationsMap.Values)
          {
               ifcexportConfiguration = ifcExportConfiguration;
               configurations.Add(new WebDataItem
               {
                    Name = ifcexportConfiguration.Name,
                    Guid = ifcexportConfiguration.Name.GetHashCode().ToString()
               });
          }
          return configurations;
     }

     /// <summary>
     /// Returns one entry per distinct generating level, using the level UniqueId stored as summary
     /// to skip levels already added; views without a level are skipped.
     /// </summary>
     public List<PluginInfo> GetFamilies() 
     {
          var levels = new List<PluginInfo>();
          foreach (var view in RevitDocumentHelpers.GetViews(document, true, true))
          {
               if (view.GenLevel == null || levels.Find(v => v.GetSummary() == view.GenLevel.UniqueId) != null)
               {
                    continue;
               }
               var level = new PluginInfo();
               level.SetSummary(view.GenLevel.UniqueId);
               level.Name = view.GenLevel.Name;
               // Author holds the UniqueId of the first view found for this level, so later views
               // on the same level do not change it.
               level.SetAuthor(view.UniqueId);
               // Revit stores elevation in feet internally; it is passed through
               // UnitConversion.FeetToMeters before being stored.
               level.SetVersion(UnitConversion.FeetToMeters(view.GenLevel.Elevation));
               level.SetViewLevel(null);
               levels.Add(level);
          }
          return levels;
     }

     /// <summary>
     /// Always returns exactly one section, covering the whole document, with IFC configurations as
     /// links, 3D views as items and rooms as settings.
     /// </summary>
     public List<ReportSection> GetViews() 
     {
          var sections = new List<ReportSection>();
          var section = new ReportSection
          {
               Guid = document.ProjectInformation.UniqueId.ToString(),
               Name = ModelExporter.GetDocumentBaseName(document)
          };
          section.SetTitle(ModelExporter.GetDocumentFileName(document));
          section.SetLinks(GetDataItems());
          section.SetItems(GetModels());
          section.SetSettings(GetSettingRecords());
          sections.Add(section);
          return sections;
     }

     /// <summary>
     /// Negates the site center, giving the offset that moves the site center onto the origin: a
     /// center at (10, 5, 0) yields (-10, -5, 0).
     /// </summary>
     public Vector3D GetSettings() => -ModelExporter.ComputeSiteCenter(document);

     /// <summary>
     /// Collects every room instance; element types are excluded by the collector.
     /// </summary>
     public List<SettingRecord> GetSettingRecords() 
     {
          Room room = default;
          var rooms = new List<SettingRecord>();
          var collector = new FilteredElementCollector(document);
          collector.OfCategory(BuiltInCategory.OST_Rooms);
          foreach (var elem in collector.WhereElementIsNotElementType())
          {
               room = (Room)elem;
               var record = new SettingRecord
               {
                    Guid = room.UniqueId,
                    Name = room.Name
               };
               // Rooms with no level get a null label.
               record.SetLabel(room.Level == null ? null : room.Level.UniqueId);
               record.SetNote(room.CreatedPhaseId.ToString());
               rooms.Add(record);
          }
          return rooms;
     }

     public LocationImageBundle GetLocationImageRequest(string uniqueId) 
     {
          // With no matching view, no image is exported and the request carries a null image.
          var view = RevitDocumentHelpers.GetViews(document, true, true).Where(v => v.UniqueId == uniqueId).FirstOrDefault();
          return new LocationImageBundle
          {
               Image = view == null ? null : ExportLocationImage(view),
               Attributes = null
          };
     }

     /// <summary>
     /// Exports the view to a uniquely named PNG, reads its bytes and deletes the file, so only the
     /// bytes leave this method.
     /// </summary>
     private PostLocationImage ExportLocationImage(View view) 
     {
          string filePath = default;
          filePath = AppPaths.CreateUniqueName("LocationImage.png");
          
          var options = new ImageExportOptions
               {
                    PixelSize = 512,
                    FilePath = filePath,
                    ZoomType = ZoomFitType.FitToPage,
                    FitDirection = FitDirectionType.Horizontal,
                    HLRandWFViewsFileType = ImageFileType.PNG,
                    ShadowViewsFileType = ImageFileType.PNG,
                    ImageResolution = ImageResolution.DPI_600,
                    ExportRange = ExportRange.SetOfViews
               };

          options.SetViewsAndSheets(new List<ElementId>
          {
               view.Id
          });

          // Revit adds this suffix to the name it writes, so the actual output path cannot be
          // taken from FilePath alone.
          var fileNameSuffix = ImageExportOptions.GetFileName(document, view.Id);

          ThreadMarshal.SendSync(() => document.ExportImage(options), null);

          // Rebuilds the written file name as base name plus suffix plus extension; with FilePath
          // "dir\LocationImage.png" and a suffix S, the file read is "dir\LocationImageS.png".
          var exportedPath = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath) + fileNameSuffix + Path.GetExtension(filePath));
          var data = File.ReadAllBytes(exportedPath);
          
          // The delete happens only once ReadAllBytes has succeeded; if the read throws, the file
          // is left in place.
          File.Delete(exportedPath);

          return new PostLocationImage
          {
               Data = data,
               FileName = "LocationImage",
               Type = LocationImageTypeEnum.Location3D
          };
     }

     /// <summary>
     /// Finds the property with the given id on the file, then the dropdown entry whose key equals
     /// value converted to int; both lookups are dereferenced directly, so they must match. Only
     /// for property id -997 does it look for a 3D view whose UniqueId is the entry's Id, returning
     /// true when that view's detail level is not Fine; in every other case it returns false.
     /// </summary>
     public bool IsNotFineDetail(object value, int propertyId, PluginWeb_File file) {
          var entry = file.Properties.Find(v => v.PropertyDefinitionMasterID == propertyId).DropdownValue.Entries.Find(m => m.Key == Convert.ToInt32(value));
          if (propertyId == -997) {
               foreach (var view in RevitDocumentHelpers.Get3DViews(document)) {
                    if (view.UniqueId == entry.Id) {
                         return view.DetailLevel != ViewDetailLevel.Fine;
                    }
               }
          }
          return false;
     }
}
