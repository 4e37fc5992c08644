/*
 * Turns the elements visible in one Revit view, plus their types, into an XML document. The
 * document holds the elements with their parameters, and lookup tables that those parameters refer
 * to by id. Export runs once: it collects visible instances, appends their types, then writes each
 * element. While writing, it registers category, storage type, display unit and parameter group
 * ids in shared dictionaries, which BuildLookups then serializes, so lookups must be built after
 * elements. The file also holds an HTTP client with a minute-based timeout and plain classes for
 * facilities options and room and level mappings.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Autodesk.Revit.DB;

public sealed partial class ExportJob {
  private sealed partial class DocumentCache {
    /// <summary>
    /// Throws on a second call because collection only appends to the element list, so a rerun
    /// would add every element again.
    /// </summary>
    public XDocument Export(ElementIdMap idMap, View view, byte[] data, Document sourceDocument) {
      if (exported) {
        throw new Exception(StringTable.cxg(-417505300));
      }

      CollectVisibleElements(view);
      AddTypeElements();

      // Must run before BuildLookups, because writing elements is what registers the category,
      // storage type, unit and group ids that the lookups list.
      XElement elementsXml = BuildElementsXml(idMap, view, sourceDocument);
      XElement lookupsXml = BuildLookups();

      var xml = new XDocument();
      var root = new XElement(StringTable.cxg(-417505995));
      xml.Add(root);
      // Lookups come before elements in the output even though they are built after them.
      root.Add(lookupsXml);
      root.Add(elementsXml);

      exported = true;
      return xml;
    }

    /// <summary>
    /// Emits four tables in a fixed order. The storage type and unit tables are named after their
    /// key type, for example "displayunittype", while the group table gets an explicit name.
    /// </summary>
    private XElement BuildLookups() {
      var lookups = new XElement(StringTable.cxg(-417505294));
      lookups.Add(BuildCategoryLookup(categories));
      lookups.Add(BuildLookup(storageTypeCounts, null));
      lookups.Add(BuildLookup(lat, null));
      lookups.Add(BuildLookup(groupCounts, StringTable.cxg(-417505338)));
      return lookups;
    }

    /// <summary>
    /// Each item carries the category name and its Revit id. Only categories met by GetCategoryId
    /// while writing elements appear here.
    /// </summary>
    private XElement BuildCategoryLookup(Dictionary<int, Category> lookupItems) {
      var lookup = new XElement(StringTable.cxg(-417505318));
      lookup.Add(new XAttribute(StringTable.cxg(-417504612), typeof(Category).Name.ToLower()));

      foreach (KeyValuePair<int, Category> pair in lookupItems) {
        var item = new XElement(StringTable.cxg(-417505489));
        item.Add(new XAttribute(StringTable.cxg(-417505497), pair.Value.Name.ToString()));
        item.Add(new XAttribute(StringTable.cxg(-417506023), pair.Key));
        lookup.Add(item);
      }

      return lookup;
    }

    /// <summary>
    /// Shared writer for the enum-keyed dictionaries. The table name falls back to the lowercased
    /// key type name, so a StorageType dictionary is named "storagetype".
    /// </summary>
    private XElement BuildLookup<T>(Dictionary<T, int> lookupItems, string lookupName) {
      var lookup = new XElement(StringTable.cxg(-417505318));
      string name = lookupName ?? typeof(T).Name.ToLower();
      lookup.Add(new XAttribute(StringTable.cxg(-417504612), name));

      foreach (KeyValuePair<T, int> pair in lookupItems) {
        var item = new XElement(StringTable.cxg(-417505489));

        // Parameter groups also get a readable label from LabelUtils, with the raw enum name kept
        // in a second attribute. Other keys use only their ToString text.
        if ((object)pair.Key is BuiltInParameterGroup) {
          var group = (BuiltInParameterGroup)(object)pair.Key;
          item.Add(new XAttribute(StringTable.cxg(-417505497), LabelUtils.GetLabelFor(group)));
          item.Add(new XAttribute(StringTable.cxg(-417505473), pair.Key.ToString()));
        } else {
          item.Add(new XAttribute(StringTable.cxg(-417505497), pair.Key.ToString()));
        }

        // The value is the id assigned by GetOrAddId, which element parameters reference.
        item.Add(new XAttribute(StringTable.cxg(-417506023), pair.Value));
        lookup.Add(item);
      }

      return lookup;
    }

    /// <summary>
    /// Each element has its own try block, so an element that throws anywhere is left out entirely
    /// while the rest are still written.
    /// </summary>
    private XElement BuildElementsXml(ElementIdMap idMap, View view, Document sourceDocument) {
      var elementsXml = new XElement(StringTable.cxg(-417505481));

      foreach (Element element in elements) {
        try {
          // Control characters U+001F and U+001D become spaces before the label goes through
          // Encryptor.him.
          string label = Encryptor.him(ExportJob.GetElementLabel(element).Replace('\u001F', ' ').Replace('\u001D', ' '));

          var elementXml = new XElement(StringTable.cxg(-417505489));
          elementXml.Add(new XAttribute(StringTable.cxg(-417505532), GetCategoryId(element.Category)));
          elementXml.Add(new XAttribute(StringTable.cxg(-417505497), label));
          // The element gets both the id from idMap and its raw Revit integer id, type id and
          // UniqueId.
          elementXml.Add(new XAttribute(StringTable.cxg(-417505506), idMap.GetOrAssignId(element, false)));
          elementXml.Add(new XAttribute(StringTable.cxg(-417505520), element.Id.IntegerValue));
          elementXml.Add(new XAttribute(StringTable.cxg(-417505430), element.GetTypeId().IntegerValue));
          elementXml.Add(new XAttribute(StringTable.cxg(-417505666), element.UniqueId));

          // Adds an extra parameter holding the element's export GUID in short form, with fixed
          // storage type and group values.
          var exportIdXml = new XElement(StringTable.cxg(-417505412));
          exportIdXml.Add(new XAttribute(StringTable.cxg(-417505497), StringTable.cxg(-417505420)));
          exportIdXml.Add(new XAttribute(StringTable.cxg(-417505462), 3));
          exportIdXml.Add(new XAttribute(StringTable.cxg(-417505442), ShortGuidCodec.ToShortString(ExportUtils.GetExportId(sourceDocument, element.Id))));
          exportIdXml.Add(new XAttribute(StringTable.cxg(-417505450), -5000100));
          elementXml.Add(exportIdXml);

          // pdfLinks is optional; when it is null or Lookup returns null, no link attribute is
          // written.
          string pdfLink = pdfLinks != null ? pdfLinks.Lookup(element.Id.IntegerValue) : null;
          if (pdfLink != null) {
            elementXml.Add(new XAttribute(StringTable.cxg(-417513304), pdfLink));
          }

          // Each parameter also has its own try block, so one failing parameter is dropped without
          // losing the element.
          foreach (Parameter parameter in element.Parameters) {
            try {
              string name = Encryptor.him(parameter.Definition.Name);
              if (string.IsNullOrEmpty(name) || !parameter.HasValue) {
                continue;
              }

              // Oversized values are skipped. GetParameterSize reports 1200 for unreadable values,
              // so those are skipped too, while integer, double and id values (4 or 8 bytes)
              // always pass.
              if (GetParameterSize(parameter) > 1024) {
                continue;
              }

              var internalDefinition = parameter.Definition as InternalDefinition;
              // Hidden built-in definitions are skipped, except for the one name exempted here.
              if (internalDefinition != null && !internalDefinition.Visible && name != StringTable.cxg(-417513310)) {
                continue;
              }

              // These four names are excluded whatever their visibility.
              if (name == StringTable.cxg(-417513342) || name == StringTable.cxg(-417513240) || name == StringTable.cxg(-417513218) || name == StringTable.cxg(-417513266)) {
                continue;
              }

              var parameterXml = new XElement(StringTable.cxg(-417505412));
              parameterXml.Add(new XAttribute(StringTable.cxg(-417505497), name));

              // If the storage type cannot be mapped, the attribute is simply left off.
              try {
                parameterXml.Add(new XAttribute(StringTable.cxg(-417505462), GetStorageTypeId(parameter.StorageType)));
              } catch {
              }

              if (parameter.StorageType == StorageType.Double) {
                try {
                  // A display unit is written only for doubles that Encryptor.hin accepts.
                  if (Encryptor.hin(parameter)) {
                    parameterXml.Add(new XAttribute(StringTable.cxg(-417513249), GetDisplayUnitId(parameter.DisplayUnitType)));
                  }
                } catch {
                }
              }

              try {
                string value = Encryptor.him(Encryptor.hio(parameter, element.Document));
                // A null value is written as an empty attribute rather than dropping the
                // parameter.
                if (value == null) {
                  value = string.Empty;
                }

                parameterXml.Add(new XAttribute(StringTable.cxg(-417505442), value));

                // If the text does not parse as an int, the storage type is changed to String's
                // id, which also registers String in the lookup. If no storage type attribute was
                // added earlier, the null attribute throws and the error is logged.
                if (parameter.StorageType == StorageType.Integer) {
                  try {
                    int intValue;
                    if (!int.TryParse(value, out intValue)) {
                      XAttribute storageTypeAttribute = parameterXml.Attribute(StringTable.cxg(-417505462));
                      storageTypeAttribute.Value = GetStorageTypeId(StorageType.String).ToString();
                    }
                  } catch (Exception ex) {
                    AppLogger.GetInstance().Log(StringTable.cxg(-417513263) + name + StringTable.cxg(-417513410), ex, false, false);
                  }
                }

                // Doubles get the same change. double.TryParse uses the current culture, and
                // failures here are swallowed without logging.
                if (parameter.StorageType == StorageType.Double) {
                  try {
                    double doubleValue;
                    if (!double.TryParse(value, out doubleValue)) {
                      XAttribute storageTypeAttribute = parameterXml.Attribute(StringTable.cxg(-417505462));
                      storageTypeAttribute.Value = GetStorageTypeId(StorageType.String).ToString();
                    }
                  } catch {
                  }
                }
              } catch {
              }

              try {
                // The group id is optional too; a failure leaves the parameter without it.
                parameterXml.Add(new XAttribute(StringTable.cxg(-417505450), GetParameterGroupId(parameter.Definition.ParameterGroup)));
              } catch {
              }

              elementXml.Add(parameterXml);
            } catch {
            }
          }

          elementsXml.Add(elementXml);
        } catch {
        }
      }

      return elementsXml;
    }

    /// <summary>
    /// Returns 0 for elements without a category. Otherwise it records the first Category seen for
    /// each id so that BuildCategoryLookup can name it.
    /// </summary>
    private int GetCategoryId(Category category) {
      if (category == null) {
        return 0;
      }

      int id = category.Id.IntegerValue;
      if (!categories.ContainsKey(id)) {
        categories[id] = category;
      }

      return id;
    }

    private int GetDisplayUnitId(DisplayUnitType displayUnitType) {
      return GetOrAddId(lat, displayUnitType);
    }

    /// <summary>
    /// Gives a rough size used only by the 1024 filter: byte width for numbers and ids (4 for int
    /// and ElementId, 8 for double) and character count for strings. No storage, or an unreadable
    /// string, gives 1200 so it exceeds the limit. A 1500-character string returns 1500 and is
    /// skipped.
    /// </summary>
    private int GetParameterSize(Parameter parameter) {
      switch (parameter.StorageType) {
        case StorageType.None:
          return 1200;
        case StorageType.Integer:
          return BitConverter.GetBytes(parameter.AsInteger()).Length;
        case StorageType.Double:
          return BitConverter.GetBytes(parameter.AsDouble()).Length;
        case StorageType.String:
          try {
            // Falls back to the formatted value string when the raw string is null; if both are
            // null, the size is 1200.
            if (parameter.AsString() != null) {
              return parameter.AsString().ToCharArray().Length;
            }

            if (parameter.AsValueString() != null) {
              return parameter.AsValueString().ToCharArray().Length;
            }
          } catch (Exception) {
            return 1200;
          }

          return 1200;
        case StorageType.ElementId:
          return BitConverter.GetBytes(parameter.AsElementId().IntegerValue).Length;
        default:
          return 0;
      }
    }

    private int GetStorageTypeId(StorageType storageType) {
      return GetOrAddId(storageTypeCounts, storageType);
    }

    private int GetParameterGroupId(BuiltInParameterGroup parameterGroup) {
      return GetOrAddId(groupCounts, parameterGroup);
    }

    /// <summary>
    /// The id is the key's GetHashCode, fixed on first use. For an enum key this follows its
    /// underlying value, so the same member always maps to the same id.
    /// </summary>
    private int GetOrAddId<T>(Dictionary<T, int> lookup, T key) {
      if (!lookup.ContainsKey(key)) {
        lookup[key] = key.GetHashCode();
      }

      return lookup[key];
    }

    /// <summary>
    /// Gathers instances in the view that have visible geometry other than curves. Type elements
    /// are excluded here and added later by AddTypeElements.
    /// </summary>
    private void CollectVisibleElements(View view) {
      var collector = new FilteredElementCollector(document, view.Id);
      Options options = document.Application.Create.NewGeometryOptions();

      if (options != null) {
        // Geometry is requested for this view without references or hidden objects, so visibility
        // reflects what the view shows.
        options.ComputeReferences = false;
        options.IncludeNonVisibleObjects = false;
        if (view != null) {
          options.View = view;
        }
      }

      foreach (Element element in collector.WhereElementIsNotElementType()) {
        if (element == null) {
          continue;
        }

        GeometryElement geometry = element.get_Geometry(options);
        // Elements with no geometry, or with invisible geometry, are dropped.
        if (geometry == null || geometry.Visibility != Visibility.Visible) {
          continue;
        }

        bool hasVisibleGeometry = false;
        foreach (GeometryObject geometryObject in geometry) {
          // One visible object that is not a curve is enough, so elements made only of curves are
          // left out.
          if (geometryObject.Visibility == Visibility.Visible && !(geometryObject is Curve)) {
            hasVisibleGeometry = true;
            break;
          }
        }

        if (hasVisibleGeometry) {
          elements.Add(element);
        }
      }
    }

    /// <summary>
    /// Appends each distinct type of the collected instances once, after all the instances. A
    /// dictionary keyed by type id stops duplicates when many instances share a type.
    /// </summary>
    private void AddTypeElements() {
      var types = new Dictionary<int, Element>();

      foreach (Element element in elements) {
        Element type = document.GetElement(element.GetTypeId());
        // Type ids that cannot be resolved yield null and are skipped.
        if (type == null) {
          continue;
        }

        if (!types.ContainsKey(type.Id.IntegerValue)) {
          types[type.Id.IntegerValue] = type;
        }
      }

      foreach (KeyValuePair<int, Element> pair in types) {
        elements.Add(pair.Value);
      }
    }
  }

  /// <summary>
  /// HTTP client whose constructor converts a timeout in minutes to milliseconds and stores it in
  /// the inherited hva; for example, 5 minutes becomes 300000.
  /// </summary>
  private sealed class ArchiveWriter : HttpClientBase {
    public ArchiveWriter(string url, int timeoutMinutes) : base(url) {
      hva = timeoutMinutes * 60 * 1000;
    }
  }

  /// <summary>
  /// Plain option holder with flags, a base building id, and parameter and room-to-level mappings.
  /// The lists start empty, so callers can add to them without null checks.
  /// </summary>
  public class FmMetaData {
    public bool SubmitChanges;
    public bool UpdateAreas;
    public bool ManualFmImport;
    public int BuildingBaseId;
    public List<RevitFmRoomMapping> RoomMappings = new List<RevitFmRoomMapping>();
    public List<RoomLevelMapping> RoomLevelMappings = new List<RoomLevelMapping>();
  }

  public class RevitFmRoomMapping {
    public string CalbedexFmMatchName;
    public string RevitParameterName;
  }

  /// <summary>
  /// Links a room to its level by their UniqueId strings.
  /// </summary>
  public class RoomLevelMapping {
    public string RoomUniqueId;
    public string LevelUniqueId;
  }
}
