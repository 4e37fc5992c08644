using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

internal sealed class GlyphXmlLoader
    {
    /// <summary>
    /// When root is not null, page must not be null, because Entities and PageLinks are assigned at
    /// the end.
    /// </summary>
    internal static void ParseElements(XElement root, ref DrawingLoader.Page page, out DrawingLoader.filetypes fileType, Dictionary<string, string[]> records, Func<string, bool> filter)
        {
        XElement current = default(XElement);
        List<SheetElement> entities = new List<SheetElement>();
        List<DrawingLoader.PageLink> xmlContents = new List<DrawingLoader.PageLink>();
        fileType = DrawingLoader.filetypes.unknown;
        // With no root, page is set to null and fileType stays unknown.
        if (root == null)
            {
            page = null;
            return;
            }
        if (root.Attribute("_") != null)
            {
            fileType = (DrawingLoader.filetypes)Enum.Parse(typeof(DrawingLoader.filetypes), root.Attribute("_").Value);
            }
        foreach (XElement child in root.Elements())
            {
            current = child;
            if (current.NodeType != XmlNodeType.Element) continue;
            if (current.Name == "_")
                {
                DrawingLoader.PageLink link = new DrawingLoader.PageLink();
                // The index is the count before the add, so links are numbered 0, 1, 2 in document
                // order. Entities under a link carry that number in place of a depth.
                link.PageIndex = xmlContents.Count();
                link.Destination = current.Attribute("_").Value;
                link.IsEnabled = bool.Parse(current.Attribute("_").Value);
                xmlContents.Add(link);

                // The direct children are copied to a list before parsing, so the walk works on a
                // fixed set of elements; nested elements are read by the element that holds them.
                // A null filter accepts every element.
                foreach (XElement descendant in current.Elements().ToList())
                    {
                    if (filter == null || filter(descendant.Name.LocalName))
                        {
                        SheetElement entity = SheetElement.ParseElement(descendant, link.PageIndex);

                        if (entity != null)
                            {
                            entities.Add(entity);
                            }
                        }
                    }

                continue;
                }

            if (filter == null || filter(current.Name.LocalName))
                {
                // Top-level elements read their depth from an attribute and fail with an exception
                // when it is missing.
                int depth = int.Parse(current.Attribute("_").Value);
                SheetElement element = SheetElement.ParseElement(current, depth);
                if (element != null)
                    {
                    entities.Add(element);
                    }
                }
            }
        page.Entities = entities;
        page.PageLinks = xmlContents;
        }
    internal static void LoadFile(string path, ref DrawingLoader.Page page, out DrawingLoader.filetypes fileType, Dictionary<string, string[]> records)
        {
        XElement root = default(XElement);
        try
            {
            XElement loaded = XElement.Load(path);
            root = loaded;
            }
        catch (XmlException ex)
            {
            string text = File.ReadAllText(path);
            string content = text;
            if (ex.Message.Contains("_"))
                {
                content = content.Replace("_", string.Empty);
                }
            if (ex.Message.Contains("_"))
                {
                content = content.Replace("_", string.Empty);
                }

            StringBuilder builder = new StringBuilder();

            int circuitPos = 0;
            int circuitIndex = content.IndexOf("_", circuitPos, StringComparison.Ordinal);
            // Text up to and including each marker is copied unchanged. The value up to the next
            // delimiter is copied with characters removed, then copying resumes at that delimiter.
            while (circuitIndex != -1)
                {
                int circuitVarValue = circuitIndex + "_".Length;
                builder.Append(content, circuitPos, circuitVarValue - circuitPos);

                int quoteIndex = content.IndexOf("_", circuitVarValue, StringComparison.Ordinal);
                string varValue = content.Substring(circuitVarValue, quoteIndex - circuitVarValue)
                        .Replace("_", string.Empty);

                varValue = varValue.Replace("_", string.Empty);
                varValue = varValue.Replace("_", string.Empty);

                builder.Append(varValue);

                circuitPos = quoteIndex;
                circuitIndex = content.IndexOf("_", circuitPos, StringComparison.Ordinal);

                }

            builder.Append(content, circuitPos, content.Length - circuitPos);
            root = XElement.Parse(builder.ToString());
            }

        ParseElements(root, ref page, out fileType, records, null);
        }
    }
