/*
 * Holds a loaded element list, two indexes into that list and a file type. One constructor takes
 * all of these ready-made. The other calls avz.lxl with workPath and the debug, color and mapping
 * options, keeps the elements of the first result, and then builds both indexes in a single pass.
 */
using System.Collections.Generic;
using System.IO.Compression;
using System.Xml.XPath;

// ReSharper disable ArrangeThisQualifier

internal sealed class ViewLoader {
  public List<BaseRule> elements;
  /// <summary>
  /// Only the first constructor sets this; the loading constructor leaves it null.
  /// </summary>
  public List<avz.awa> awaList;
  public List<KeyValuePair<LookupElement, int>> lookupEntries;
  public Dictionary<string, NamedElement> namedElements;
  public avz.filetypes fileType;

  public ViewLoader(List<BaseRule> elements, List<avz.awa> awaList,
      List<KeyValuePair<LookupElement, int>> lookupEntries, Dictionary<string, NamedElement> namedElements,
      avz.filetypes fileType) {
    this.elements = elements;
    this.awaList = awaList;
    this.lookupEntries = lookupEntries;
    this.namedElements = namedElements;
    this.fileType = fileType;
  }

  public ViewLoader(string workPath, bool debugMeshOutput, bool debugDrawColliders,
      bool debugDrawColliderIntersections, bool debugDrawProjectLines, 
      bool areColorsConfigured, Dictionary<string,string[]> colorParams, bool isArchive, 
      bool isUsingXYMapping, avz.filetypes fType = avz.filetypes.unknown) {

    this.namedElements = new Dictionary<string, NamedElement>();

    int count;

    var locatorData = avz.lxl(workPath, debugMeshOutput, debugDrawColliders, debugDrawColliderIntersections,
        out this.fileType, out count, debugDrawProjectLines, areColorsConfigured, colorParams, null,
        true, true, false, isArchive, isUsingXYMapping);

    // Only the first result is used.
    this.elements = locatorData[0].lzh;

    this.lookupEntries = new List<KeyValuePair<LookupElement, int>>();
    // Each element is tested against both types on its own. A LookupElement with a non-empty dfd
    // is stored with its list index. A NamedElement with a non-empty jcj is keyed by that text, so
    // a later element with the same name replaces an earlier one.
    for (int idx = 0; idx < this.elements.Count; ++idx) {
      var lookup = this.elements[idx] as LookupElement;
      if (lookup != null && lookup.dfd != null && lookup.dfd != string.Empty) {
        this.lookupEntries.Add(new KeyValuePair<LookupElement, int>(lookup, idx));
      }

      var named = this.elements[idx] as NamedElement;
      if (named != null && named.jcj != null && named.jcj != string.Empty) {
        this.namedElements[named.jcj] = named;
      }
    }

    // This overwrites the fileType output from lxl with fType, unless fType is unknown.
    if (fType != avz.filetypes.unknown) this.fileType = fType;
  }
}
