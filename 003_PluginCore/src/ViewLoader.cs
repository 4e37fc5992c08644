using System.Collections.Generic;
using System.IO.Compression;
using System.Xml.XPath;

// ReSharper disable ArrangeThisQualifier

internal sealed class ViewLoader {
  public List<SheetElement> elements;
  public List<DrawingLoader.PageLink> awaList;
  public List<KeyValuePair<Glyph, int>> lookupEntries;
  public Dictionary<string, FileAttachment> namedElements;
  public DrawingLoader.filetypes fileType;

  public ViewLoader(List<SheetElement> elements, List<DrawingLoader.PageLink> awaList,
      List<KeyValuePair<Glyph, int>> lookupEntries, Dictionary<string, FileAttachment> namedElements,
      DrawingLoader.filetypes fileType) {
    this.elements = elements;
    this.awaList = awaList;
    this.lookupEntries = lookupEntries;
    this.namedElements = namedElements;
    this.fileType = fileType;
  }

  public ViewLoader(string workPath, bool debugMeshOutput, bool debugDrawColliders,
      bool debugDrawColliderIntersections, bool debugDrawProjectLines, 
      bool areColorsConfigured, Dictionary<string,string[]> colorParams, bool isArchive, 
      bool isUsingXYMapping, DrawingLoader.filetypes fType = DrawingLoader.filetypes.unknown) {

    // The dictionary is filled in the loop below. Duplicate FileName keys keep the last element.
    this.namedElements = new Dictionary<string, FileAttachment>();

    int count;

    var locatorData = DrawingLoader.ParseDrawing(workPath, debugMeshOutput, debugDrawColliders, debugDrawColliderIntersections,
        out this.fileType, out count, debugDrawProjectLines, areColorsConfigured, colorParams, null,
        true, true, false, isArchive, isUsingXYMapping);

    // Only the first result is used.
    this.elements = locatorData[0].Entities;

    this.lookupEntries = new List<KeyValuePair<Glyph, int>>();
    // Each lookup entry keeps its index in elements. Only elements with a non-empty Label are
    // recorded.
    for (int idx = 0; idx < this.elements.Count; ++idx) {
      var lookup = this.elements[idx] as Glyph;
      if (lookup != null && lookup.Label != null && lookup.Label != string.Empty) {
        this.lookupEntries.Add(new KeyValuePair<Glyph, int>(lookup, idx));
      }

      var named = this.elements[idx] as FileAttachment;
      if (named != null && named.FileName != null && named.FileName != string.Empty) {
        this.namedElements[named.FileName] = named;
      }
    }

    // This overwrites the fileType output from lxl with fType, which defaults to unknown.
    this.fileType = fType;
  }
}
