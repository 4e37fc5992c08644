/*
 * Turns an XML drawing tree into a flat list of drawable primitives. ParseElements walks the tree
 * recursively and recognises three element kinds. The first composes a child AffineTransform, with
 * an optional clip, and recurses into its children. The second becomes an ImageEntry carrying
 * colour, weight, width and optional pattern bytes, and the third becomes a StyledPolygon placed
 * by origin, rotation and scale. Metadata entries keyed by an element's source attribute supply
 * label positions, style flags and layer names, and ApplyOverrides then reads per-layer order and
 * tag values from the section document. The shared metadata object is changed during the walk, so
 * element order affects IsVisible and label positions.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.UI;

internal sealed partial class GeometryFactory
{
    /// <summary>
    /// Returns an empty list for any element whose local name matches none of the three resolved
    /// kinds. The shapeInfo argument comes from the enclosing element; it is replaced when this
    /// element's own source name has a ShapeInfo entry, and the chosen value is passed down to
    /// children.
    /// </summary>
    internal static List<Primitive> ParseElements(XElement element,
                                      AffineTransform transform, PackageLoader.DrawingMetadata metadata, PackageLoader.SectionDocument sections,
                                      PackageLoader.Catalog catalog, Dictionary<string, PackageLoader.ImageEntry> images, ScanEngineBase scanEngine,
                                      string directoryContext, PackageLoader.DrawingMetadata.ShapeInfo shapeInfo)
    {
        // The source name falls back to empty and keys the metadata lookup both here and in
        // ApplyOverrides.
        string sourceName = (element.Attribute(StringResolver.Decode(344073705)) != null
                                 ? element.Attribute(StringResolver.Decode(344073705)).Value
                                 : string.Empty);
        object entry;
        if (metadata.Entries.TryGetValue(sourceName, out entry) && entry is PackageLoader.DrawingMetadata.ShapeInfo)
        {
            shapeInfo = (PackageLoader.DrawingMetadata.ShapeInfo)entry;
            if (shapeInfo.Label != null)
            {
                // Label holds two comma-separated numbers in invariant culture; with fewer than
                // two parts, parts[1] throws. Example: label 10,20 under an identity transform
                // with metadata.Height 100 gives Position (10, 80), with Y flipped against the
                // drawing height.
                string[] parts = shapeInfo.Label.Split(',');
                Double2 pt = new Double2(double.Parse(parts[0], CultureInfo.InvariantCulture),
                              double.Parse(parts[1], CultureInfo.InvariantCulture));
                shapeInfo.Position = transform.Transform(pt);
                shapeInfo.Position.Y = metadata.Height - shapeInfo.Position.Y;
            }
        }

        var list = new List<Primitive>();
        var kind = element.Name.LocalName;
        if (kind == StringResolver.Decode(344112189))
        {
            // IsVisible lives on the shared metadata and is overwritten by every element of this
            // kind, so whichever one was visited last decides it.
            if (sourceName.Length > 0 && sourceName.EndsWith(StringResolver.Decode(344112168)))
            {
                metadata.IsVisible = true;
            }
            else
            {
                metadata.IsVisible = false;
            }
            string clipPath = (element.Attribute(StringResolver.Decode(344112215)) != null
                                     ? element.Attribute(StringResolver.Decode(344112215)).Value
                                     : null),
            matrixText = (element.Attribute(StringResolver.Decode(344112220)) != null
                                    ? element.Attribute(StringResolver.Decode(344112220)).Value
                                    : null);
            // A new transform is composed only when either attribute exists; otherwise children
            // reuse the incoming instance, including its clip.
            if (clipPath != null || matrixText != null)
            {
                transform = new AffineTransform(matrixText, clipPath, transform);
            }

            // Children are parsed in document order and their primitives appended, giving a
            // depth-first flattening of the subtree.
            foreach (XElement child in element.Elements())
            {
                list.AddRange(ParseElements(child, transform, metadata, sections, catalog, images, scanEngine, directoryContext, shapeInfo));
            }
        }
        else if (kind == StringResolver.Decode(344075498))
        {
            // These stay null when their attributes are absent, and ImageEntry receives the nulls
            // as they are.
            int? weight = null;
            int? color = null;
            double? width = null;
            XAttribute colorAttribute = element.Attribute(StringResolver.Decode(344112246));
            XElement complexLineElement = null;
            if (element.HasElements)
            {
                // If several children match, the last one is kept.
                foreach (XElement child in element.Elements())
                {
                    if (child.Name.LocalName == StringResolver.Decode(344112227))
                    {
                        complexLineElement = child;
                    }
                }
            }

            XAttribute weightAttribute = element.Attribute(StringResolver.Decode(344112275));
            XAttribute styleAttribute = element.Attribute(StringResolver.Decode(344091095));
            XAttribute widthAttribute = element.Attribute(StringResolver.Decode(344112286));
            PackageLoader.Catalog.CatalogEntry catalogEntry = null;
            // There are three outcomes. A value not starting with the first resolved prefix is hex
            // after its first character. A value starting with the second prefix names a catalog
            // key once both prefixes are stripped. Anything else leaves color null.
            if (colorAttribute != null)
            {
                if (!colorAttribute.Value.StartsWith(StringResolver.Decode(344109778)))
                {
                    // Example: a value whose characters after the first are FF8000 parses to
                    // 16744448.
                    color = int.Parse(colorAttribute.Value.Substring(1),
                                      NumberStyles.AllowHexSpecifier);
                }
                else if (colorAttribute.Value.StartsWith(StringResolver.Decode(344112304)))
                {
                    string key = colorAttribute.Value.Replace(StringResolver.Decode(344112304), string.Empty)
                                         .Replace(StringResolver.Decode(344109786), string.Empty);
                    if (!catalog.Items.TryGetValue(key, out catalogEntry))
                    {
                        catalogEntry = null;
                    }
                    else
                    {
                        // 16777215 is 0xFFFFFF, with all 24 colour bits set; it is used whenever a
                        // catalog or image entry is found.
                        color = 16777215;
                        // Bytes are read lazily and stored on the catalog entry itself, so later
                        // elements that use the same key see the loaded Data.
                        if (catalogEntry.Data == null && File.Exists(catalogEntry.SourcePath))
                        {
                            catalogEntry.Data = File.ReadAllBytes(catalogEntry.SourcePath);
                        }
                        // Files shorter than 10 bytes are dropped, so ImageEntry receives null
                        // data for them.
                        if (catalogEntry.Data != null && catalogEntry.Data.Length < 10)
                        {
                            catalogEntry.Data = null;
                        }
                    }
                }
            }
            else if (complexLineElement != null)
            {
                // This branch is reached only when there is no colour attribute at all.
                foreach (XElement imageElement in complexLineElement.Elements())
                {
                    if (imageElement.Name.LocalName == StringResolver.Decode(344107222) && imageElement.Attribute(StringResolver.Decode(344107205)) != null)
                    {
                        color = 16777215;
                        catalogEntry = new PackageLoader.Catalog.CatalogEntry();

                        // Separators are normalised to backslashes and trimmed from both ends
                        // before joining, so /img/a.png becomes img\a.png under directoryContext.
                        string relativePath = imageElement.Attribute(StringResolver.Decode(344107205)).Value.Replace('/', '\\')
                                                     .Trim('/', '\\');

                        catalogEntry.SourcePath = Path.Combine(directoryContext, relativePath);

                        // The file is read only when its resolved full path lies under
                        // directoryContext.
                        if (catalogEntry.Data == null && IsInsideDirectory(directoryContext, catalogEntry.SourcePath)
                            && File.Exists(catalogEntry.SourcePath))
                        {
                            catalogEntry.Data = File.ReadAllBytes(catalogEntry.SourcePath);
                        }
                        if (catalogEntry.Data != null && catalogEntry.Data.Length < 10)
                        {
                            catalogEntry.Data = null;
                        }
                        // Only the first matching image child is used.
                        break;
                    }
                }
            }

            if (weightAttribute != null)
            {
                // Weight is hex after its first character, parsed the same way as the colour.
                weight = int.Parse(weightAttribute.Value.Substring(1),
                                         NumberStyles.AllowHexSpecifier);
            }

            // Width needs both attributes and is scaled by the transform's mean scale. For
            // example, width 0.5 under a uniform scale of 2 gives 1.0.
            if (widthAttribute != null && weight != null)
            {
                width = double.Parse(widthAttribute.Value, CultureInfo.InvariantCulture) * transform.GetMeanScale();
            }

            // Nothing is added when the style value starts with the first resolved prefix.
            // Otherwise this branch adds exactly one primitive, so list[0] is that primitive.
            if (!styleAttribute.Value.StartsWith(StringResolver.Decode(344109778)))
            {
                list.Add(new ImageEntry(weight, color, width,
                                 catalogEntry != null ? catalogEntry.Data : null, styleAttribute.Value, transform));
                ApplyOverrides(list[0], sourceName, metadata, sections);
            }
        }
        else if (kind == StringResolver.Decode(344108465))
        {
            float rotation = 0f;
            string background = element.Attribute(StringResolver.Decode(344112297)).Value;
            int lineColor = 0;
            XAttribute lineColorAttribute = element.Attribute(StringResolver.Decode(344112246));
            // The line colour is parsed only when the attribute carries the resolved prefix;
            // otherwise it stays 0.
            if (lineColorAttribute != null && lineColorAttribute.Value.StartsWith(StringResolver.Decode(344112349)))
            {
                lineColor = int.Parse(lineColorAttribute.Value.Substring(1),
                                           NumberStyles.AllowHexSpecifier);
            }

            string imagePath = null;
            string fileName = Path.GetFileName(element.Attribute(StringResolver.Decode(344112325)).Value);
            byte[] imageBytes = null;

            // When the image dictionary has no entry for the file name, imagePath falls back to
            // the bare name and the bytes stay null.
            if (!string.IsNullOrEmpty(fileName))
            {
                images.TryGetValue(fileName, out var image);
                imageBytes = ((image == null) ? null : image.Bytes);
                imagePath = ((image == null) ? fileName : images[fileName].Path);
            }

            // Example: an attribute value of 10 under a local Y scale of 2 gives 0.869 × 10 × 2 =
            // 17.38.
            float scale = 0.869f;

            scale *= float.Parse(element.Attribute(StringResolver.Decode(344112375)).Value, CultureInfo.InvariantCulture);

            Double2 origin = new Double2((double)float.Parse(element.Attribute(StringResolver.Decode(344112365)).Value,
                                                  CultureInfo.InvariantCulture),
                              (double)float.Parse(element.Attribute(StringResolver.Decode(344111903)).Value,
                                                  CultureInfo.InvariantCulture));
            // A matrix attribute on this element is composed onto the incoming transform without a
            // clip. Origin, rotation and scale come from this local transform, while the
            // StyledPolygon is given the incoming transform.
            AffineTransform localTransform = ((element.Attribute(StringResolver.Decode(344112220)) != null)
                          ? new AffineTransform(element.Attribute(StringResolver.Decode(344112220)).Value, null, transform)
                          : transform);

            origin = localTransform.Transform(origin);
            rotation = (float)localTransform.GetRotation();
            scale *= (float)localTransform.GetScaleY();

            // The aspect equals 1 under uniform scaling; X scale 3 with Y scale 4 gives 0.75.
            float aspect = ((float)localTransform.GetScaleX() / (float)localTransform.GetScaleY());
            // The value -1 stays unless the shape text passes the first resolved check and equals
            // one of the other two resolved values.
            Glyph.GlyphKind fillMode = (Glyph.GlyphKind)(-1);
            bool inheritLineColor = false,
                          inheritClippingInfo = false,
                          inheritClippingInfoToBackground = false;

            if (shapeInfo != null)
            {
                string text = shapeInfo.Text;
                if (text != StringResolver.Decode(344111881))
                {
                    if (text == StringResolver.Decode(344111926))
                    {
                        fillMode = Glyph.GlyphKind.Clip;
                    }
                    else if (text == StringResolver.Decode(344111906))
                    {
                        fillMode = Glyph.GlyphKind.Opaque;
                    }
                }

                inheritLineColor = shapeInfo.IsBold;
                inheritClippingInfo = shapeInfo.IsItalic;
                inheritClippingInfoToBackground = shapeInfo.IsUnderlined;

                // A label position computed at the top replaces the transformed origin, and it is
                // negated in Y below like any other origin.
                if (shapeInfo.Label != null)
                {
                    origin = shapeInfo.Position;
                }
            }

            // Bits 0x1 and 0x2 also force the matching inherit flag to true, whatever the shape
            // info said.
            int hatchPatternType = 0;
            XAttribute xAttribute = element.Attribute(StringResolver.Decode(344111917));

            if (xAttribute != null && xAttribute.Value == StringResolver.Decode(344111942))
            {
                hatchPatternType |= 0x1;
                inheritLineColor = true;
            }

            if (xAttribute != null && xAttribute.Value == StringResolver.Decode(344111993))
            {
                hatchPatternType |= 0x2;
                inheritClippingInfo = true;
            }

            // The Y negation happens after every choice of origin, so it applies to both the
            // transformed origin and the label position.
            origin.Y *= -1;

            list.Add(new StyledPolygon(origin, rotation, scale, aspect, fillMode,
                              lineColor, imagePath,
                              inheritLineColor, inheritClippingInfo, inheritClippingInfoToBackground,
                              background, transform, directoryContext, imageBytes, hatchPatternType));

            ApplyOverrides(list[0], sourceName, metadata, sections);
        }
        return list;
    }

    /// <summary>
    /// Both paths go through Path.GetFullPath, so .. segments collapse before comparison, and an
    /// empty base means the current directory. The trailing separator stops C:\pkg from accepting
    /// C:\pkg2\a.png, and case is ignored. Example: base C:\pkg with C:\pkg\..\x.png resolves to
    /// C:\x.png, which gives false.
    /// </summary>
    private static bool IsInsideDirectory(string baseDirectory, string path)
    {
        string root = Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
        {
            root += Path.DirectorySeparatorChar;
        }
        string fullPath = Path.GetFullPath(path);
        return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Resets Order to -1 and Tag to empty. Then, if sections exist and the metadata entry for
    /// sourceName is a LayerInfo whose LayerName names a section, it takes the order and tag keys
    /// from that section. Order is parsed with int.Parse in the current culture and throws on
    /// non-numeric text.
    /// </summary>
    internal static void ApplyOverrides(Primitive primitive, string sourceName, PackageLoader.DrawingMetadata metadata, PackageLoader.SectionDocument sections)
    {
        primitive.Order = -1;
        primitive.Tag = string.Empty;
        if (sections != null)
        {
            if (metadata.Entries.ContainsKey(sourceName))
            {
                PackageLoader.DrawingMetadata.LayerInfo layer = metadata.Entries[sourceName] as PackageLoader.DrawingMetadata.LayerInfo;
                if (layer != null)
                {
                    Dictionary<string, string> dictionary;
                    if (sections.Sections.ContainsKey(layer.LayerName))
                    {
                        dictionary = sections.Sections[layer.LayerName];
                        if (dictionary.ContainsKey(StringResolver.Decode(344112018)))
                        {
                            primitive.Order = int.Parse(dictionary[StringResolver.Decode(344112018)]);
                        }
                        if (dictionary.ContainsKey(StringResolver.Decode(344112025)))
                        {
                            primitive.Tag = dictionary[StringResolver.Decode(344112025)];
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Subclasses implement the list-filling Build. The other overloads wrap it, either with a
    /// fresh list or with an id derived from Id.
    /// </summary>
    public abstract class Primitive
    {
        public int Order;
        public int Depth2;
        public string Tag;
        public int Id;
        public abstract void Build(List<SheetElement> target, int id, int value);

        public Primitive(int id)
        {
            Id = id;
        }

        public List<SheetElement> Build(int id, int value)
        {
            var list = new List<SheetElement>();
            Build(list, id, value);
            return list;
        }

        /// <summary>
        /// This overload differs from the one above only in its second parameter: an int there is
        /// an explicit id, while a bool here derives the id from Id.
        /// </summary>
        public List<SheetElement> Build(int value, bool raised)
        {
            var list = new List<SheetElement>();
            Build(list, value, raised);
            return list;
        }

        public void Build(List<SheetElement> target, int value, bool raised)
        {
            var id = Id;
            if (raised)
            {
                // Raised ids are shifted by 65793, so Id 5 becomes 65798. If the sum wraps to a
                // negative number, Math.Max clamps it to 0.
                id = Math.Max(0, id + 1 + 256 + 65536);
            }
            Build(target, id, value);
        }
    }

    /// <summary>
    /// Stores a 2D affine map as [a, b, c, d, e, f], with x' = a·x + c·y + e and y' = b·x + d·y +
    /// f. An optional clip is held either as axis-aligned Bounds or as general Paths.
    /// </summary>
    public sealed class AffineTransform
    {
        public double[] Matrix;

        public Bounds2D Bounds;

        public List<List<Double2>> Paths;

        public AffineTransform()
        {
            Matrix = new double[]
            {
                1.0,
                0.0,
                0.0,
                1.0,
                0.0,
                0.0
            };
        }

        /// <summary>
        /// Takes six comma-separated numbers and composes them with the parent so the local matrix
        /// applies first. Example: parent (2,0,0,2,0,0) with text 1,0,0,1,3,4 gives (2,0,0,2,6,8),
        /// so the point (0,0) maps to (6,8).
        /// </summary>
        public AffineTransform(string matrixText, string clipPath = null, AffineTransform parent = null)
        {
            double[] inner;
            if (matrixText == null)
            {
                inner = new double[]
                {
                    1.0,
                    0.0,
                    0.0,
                    1.0,
                    0.0,
                    0.0
                };
            }
            else
            {
                inner = (from part in matrixText.Split(',')
                         select ParseCoordinate(part)).ToArray<double>();
            }
            if (parent == null)
            {
                Matrix = inner;
            }
            else
            {
                var outer = parent.Matrix;
                Matrix = new double[6];
                Matrix[0] = (outer[0] * inner[0] + outer[2] * inner[1]);
                Matrix[1] = (outer[1] * inner[0] + outer[3] * inner[1]);
                Matrix[2] = (outer[0] * inner[2] + outer[2] * inner[3]);
                Matrix[3] = (outer[1] * inner[2] + outer[3] * inner[3]);
                Matrix[4] = (outer[0] * inner[4] + outer[2] * inner[5] + outer[4]);
                Matrix[5] = (outer[1] * inner[4] + outer[3] * inner[5] + outer[5]);
            }
            if (clipPath == null)
            {
                // Without a clip path, Bounds and Paths refer to the parent's objects.
                Bounds = ((parent == null) ? null : parent.Bounds);
                Paths = ((parent != null) ? parent.Paths : null);
                return;
            }
            Bounds = null;
            // The clip outline is parsed through ImageEntry using the parent transform, not the
            // composed Matrix.
            var clip = new ImageEntry(null, null, null, null, clipPath, parent);
            if (clip.Paths.Count > 0)
            {
                if (clip.Paths[0].Count <= 0)
                {
                    return;
                }
            }
            // No clip paths at all also leaves both Bounds and Paths null.
            if (clip.Paths.Count == 0)
            {
                return;
            }
            // A first path of exactly four points is treated as a rectangle and intersected with
            // the parent's Bounds; for example, (0,0)-(10,10) within parent (5,5)-(20,20) gives
            // (5,5)-(10,10). Any other shape keeps all of its paths, and the parent's Bounds are
            // not carried over.
            if (clip.Paths[0].Count == 4)
            {
                var bounds = clip.Flatten();
                if (parent != null && parent.Bounds != null)
                {
                    bounds.Min.X = Math.Max(bounds.Min.X, parent.Bounds.Min.X);
                    bounds.Min.Y = Math.Max(bounds.Min.Y, parent.Bounds.Min.Y);
                    bounds.Max.X = Math.Min(bounds.Max.X, parent.Bounds.Max.X);
                    bounds.Max.Y = Math.Min(bounds.Max.Y, parent.Bounds.Max.Y);
                }
                Bounds = bounds;
                return;
            }
            Paths = clip.Paths;
        }

        /// <summary>
        /// Parses invariantly first. When that fails, the upper-cased text is compared against
        /// three pairs of resolved keys that give NaN, negative infinity or positive infinity.
        /// </summary>
        private static double ParseCoordinate(string text)
        {
            double result = 0.0;
            if (!double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
            {
                var upper = text.ToUpper();
                if (upper == StringResolver.Decode(344112581) || upper == StringResolver.Decode(344112631))
                {
                    result = double.NaN;
                }
                else if (upper == StringResolver.Decode(344112615) || upper == StringResolver.Decode(344112145))
                {
                    result = double.NegativeInfinity;
                }
                else if (upper == StringResolver.Decode(344112129) || upper == StringResolver.Decode(344112140))
                {
                    result = double.PositiveInfinity;
                }
                else
                {
                    // The last fallback parses with the current culture and throws FormatException
                    // if the text is still not a number.
                    result = double.Parse(text);
                }
            }
            return result;
        }

        public Double2 Transform(Double2 point)
        {
            return new Double2(point.X * Matrix[0] + (point.Y * Matrix[2]) + Matrix[4], point.X * Matrix[1] + point.Y * Matrix[3] + Matrix[5]);
        }

        /// <summary>
        /// Averages two angle estimates and negates the result, in radians. A pure rotation by 30°
        /// has a=cos, b=sin, c=−sin, d=cos; both atan2 terms give π/6, so the method returns −π/6.
        /// </summary>
        public double GetRotation()
        {
            return -(Math.Atan2(Matrix[1], Matrix[3]) + Math.Atan2(-Matrix[2], Matrix[0])) * 0.5;
        }

        /// <summary>
        /// Example: the matrix (3,0,0,4) gives scale X 3, scale Y 4, mean 3.5 and minimum 3.
        /// </summary>
        public double GetMeanScale()
        {
            return (Math.Sqrt(Matrix[0] * Matrix[0] + Matrix[2] * Matrix[2])
                    + Math.Sqrt(Matrix[1] * Matrix[1] + Matrix[3] * Matrix[3])) * 0.5;
        }

        public double GetMinScale()
        {
            return Math.Min(Math.Sqrt(Matrix[0] * Matrix[0] + Matrix[2] * Matrix[2]),
                                    Math.Sqrt(Matrix[1] * Matrix[1] + Matrix[3] * Matrix[3]));
        }

        public double GetScaleX()
        {
            return Math.Sqrt(Matrix[0] * Matrix[0] + Matrix[2] * Matrix[2]);
        }

        public double GetScaleY()
        {
            return Math.Sqrt(Matrix[1] * Matrix[1] + Matrix[3] * Matrix[3]);
        }
    }
}
