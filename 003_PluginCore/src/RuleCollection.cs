/*
 * Groups BaseRule nodes into a composite node. Material, scale, transform and geometry calls go to
 * each child in list order, and ToXml nests each child's element inside a List element.
 * FromDescendants builds a collection from an element's direct children and drops any child that
 * parses to null.
 */
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

// ReSharper disable ArrangeThisQualifier

internal sealed class RuleCollection : BaseRule {
  public List<BaseRule> children;

  /// <summary>
  /// d and p go into the inherited fbq and fbr fields; the list is stored by reference, so later
  /// changes to it show up here.
  /// </summary>
  public RuleCollection(List<BaseRule> nodes, int d, int p) {
    this.children = nodes;
    this.fbq = d;
    this.fbr = p;
  }

  public override string ToString() {
    string s = "List(";

    foreach (var node in children) {
      s += node + ", ";
    }

    s += ")";

    return s;
  }

  public override void ApplyMaterial(GeoPosition position) {
    foreach (var node in children) { node.ApplyMaterial(position); }
  }

  public override void SetScale(double Scale) {
    foreach (var node in children) { node.SetScale(Scale); }
  }

  public override void ApplyTransform(Transform transform) {
    foreach (var node in children) { node.ApplyTransform(transform); }
  }

  /// <summary>
  /// Both lists are passed by ref, so every child works on the same two lists, one child after
  /// another in list order.
  /// </summary>
  public override void CollectGeometry(
  ref List<GeoPosition> t, ref List<int> indexOffsets, Transform transform) {
    foreach (var node in children) {
      node.CollectGeometry(ref t, ref indexOffsets, transform);
    }
  }


  /// <summary>
  /// Returns a collection with no children, passing 0 and -1 as d and p.
  /// </summary>
  public static RuleCollection CreateEmpty(string[] storageFiles) =>
    new RuleCollection(new List<BaseRule>(), 0, -1);

  public override XElement ToXml(bool serializeGuard) {
    var list = new XElement("List");

    foreach (var node in children) {
      list.Add(node.ToXml(serializeGuard));
    }

    return list;
  }

  internal static RuleCollection FromDescendants(XElement datum, int d) {
    var node = new List<BaseRule>();

    // Elements walks only direct children; nested elements are parsed by their parents. Elements
    // that parse to null are skipped.
    foreach (var element in datum.Elements().ToList() ) {
      var parsedNode = BaseRule.fbv(element, d);
      if (parsedNode == null) {
        continue;
      }

      node.Add(parsedNode);
    }

    // d is passed as p, so it ends up in fbr, while fbq gets 0.
    return new RuleCollection(node, 0, d);
  }
}
