/*
 * Builds a page description from an XML configuration. The root's application attribute selects
 * the file type, and each tableRowType child becomes a page link whose direct children are parsed
 * into sheet elements tagged with that link's index. Other children are parsed using their
 * revitObject attribute. If the file's XML fails to parse, the string overload rewrites the text
 * and parses again. It strips a declaration or a source-name attribute depending on the error
 * message, and flattens content after each "expression" marker. Results are assigned onto the
 * passed page, so it must not be null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

/// <summary>
/// class XmlConfigLoader. It has functions for loading a ConfigSection from an XML file.
/// </summary>
internal sealed class XmlConfigLoader
{
    internal static void LoadConfig(XElement saveInformation, ref DrawingLoader.Page revitObjectParameters, out DrawingLoader.filetypes fileTypeEnum, Dictionary<string,string[]> tableTypePrefix, System.Func<string,bool> filters)
    {
        if (saveInformation == null) { revitObjectParameters = null; }

        var revitObjListTmp = new List<SheetElement>();
        var parameterTableListTmp = new List<DrawingLoader.PageLink>();
        fileTypeEnum = DrawingLoader.filetypes.unknown;

        if (saveInformation.Attribute("application") != null)
        {
            // Enum.Parse is case-sensitive and throws on a name not in filetypes; without the
            // attribute the type stays unknown.
            fileTypeEnum = (DrawingLoader.filetypes)System.Enum.Parse(typeof(DrawingLoader.filetypes), saveInformation.Attribute("application").Value);
        }

        foreach (XElement data in saveInformation.Elements())
        {
            // Parse revit object
            if (data.NodeType == System.Xml.XmlNodeType.Element)
            {
                if (data.Name == "tableRowType")
                {
                    var parameterTable = new DrawingLoader.PageLink();
                    // A table's index is its position among tableRowType elements, starting at 0,
                    // and its children use it as their page index.
                    parameterTable.PageIndex = parameterTableListTmp.Count();
                    parameterTable.Destination = data.Attribute("tableName").Value;
                    // The tableName and system attributes are required; a missing one throws, and
                    // system must read true or false.
                    parameterTable.IsEnabled = bool.Parse(data.Attribute("system").Value);
                    // revit parameters
                    parameterTableListTmp.Add(parameterTable);
                    // Only direct children are read; nested elements are read by the element
                    // that holds them.
                    foreach (XElement elem in data.Elements().ToList())
                    {
                        // The filter receives the element's local name. Returning false skips the
                        // element, and a null filter accepts all.
                        if (filters != null && !filters(elem.Name.LocalName)) {
                            continue;
                        }
                        var revitObj = SheetElement.ParseElement(elem, parameterTable.PageIndex);
                        if (revitObj != null)
                        {
                            revitObjListTmp.Add(revitObj);
                        }
                    }
                    continue;
                }
                // tableRowType elements are handled before this check, so the filter never
                // excludes a table itself, only its children and other elements.
                if (filters != null && !filters(data.Name.LocalName)) {
                    continue;
                }
                // revit parameters
                {
                    // Non-table elements must carry an integer revitObject attribute, which
                    // becomes their page index.
                    int revitObject = int.Parse(data.Attribute("revitObject").Value);
                    var revitObj = SheetElement.ParseElement(data, revitObject);
                    if (revitObj != null)
                    {
                        revitObjListTmp.Add(revitObj);
                    }
                }
            }
        }

        // These lists replace what the page held rather than adding to it.
        revitObjectParameters.Entities = revitObjListTmp;
        revitObjectParameters.PageLinks = parameterTableListTmp;
    }

    internal static void LoadConfig(string filename, ref DrawingLoader.Page revitObjectParameters, out DrawingLoader.filetypes fileTypeEnum, Dictionary<string, string[]> tableTypePrefix)
    {
        XElement root;
        try
        {
            root = XElement.Load(filename);
        }

        catch (System.Xml.XmlException xmlException)
        {
            string contents = System.IO.File.ReadAllText(filename);

            // The error message text selects which repair to apply, and both can apply to the same
            // text.
            if (xmlException.Message.Contains("to start with '<'"))
            {
                contents = contents.Replace("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>", string.Empty);
            }
            if (xmlException.Message.Contains("sytaliaLib"))
            {
                contents = contents.Replace("SourceName=\"http://schemas.example/schema/sytaliaLib\"", "");
            }

            var sb = new StringBuilder();

            int startIndex = 0;
            // Each pass copies text up to and including the quoted word expression. It then copies
            // the text up to the next </element> with every '>', '"' and '<![CDATA[' removed, and
            // resumes at that </element>. Example: "expression"><![CDATA[a>b]]></element> becomes
            // "expression"ab]]</element>.
            int expressionStart = contents.IndexOf("\"expression\"", startIndex, System.StringComparison.Ordinal);
            while (expressionStart != -1)
            {
                int firstQuote = expressionStart + "\"expression\"".Length;
                sb.Append(contents, startIndex, firstQuote - startIndex);

                // A marker with no later </element> gives a negative length, and Substring throws.
                int expressionEnd = contents.IndexOf("</element>", firstQuote, System.StringComparison.Ordinal);
                string exp = contents.Substring(firstQuote, expressionEnd - firstQuote).Replace(">", string.Empty);
                exp = exp.Replace("\"", string.Empty);
                exp = exp.Replace("<![CDATA[", string.Empty);
                sb.Append(exp);

                startIndex = expressionEnd;
                expressionStart = contents.IndexOf("\"expression\"", startIndex, System.StringComparison.Ordinal);
            }

            // Copies what follows the last rewritten section, or the whole text if no marker was
            // found.
            sb.Append(contents, startIndex, contents.Length - startIndex);

            // If the rewritten text still fails to parse, this call throws out of the method.
            root = XElement.Parse(sb.ToString());
        }
        // No filter is passed, so every element is parsed.
        LoadConfig(root, ref revitObjectParameters, out fileTypeEnum, tableTypePrefix, null);
    }
}
