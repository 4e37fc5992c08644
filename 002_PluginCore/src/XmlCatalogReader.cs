using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

internal sealed class XmlCatalogReader
{
    public static XNamespace DefaultNamespace = string.Empty;
    /// <summary>
    /// Read entries and attachments from an '.xml' file
    /// </summary>
    public static ExportBatch ReadCatalog(string exchangeFileFullPath)
    {
        ExportBatch batch = new ExportBatch();
        // Any failure while loading or parsing yields an empty batch with empty lists; only a
        // missing root returns null.
        try
        {
            var xDocument = XDocument.Load(exchangeFileFullPath);

            var xElement = xDocument.Root;
            if (xElement == null)
            {
                return null;
            }
            // The root element's namespace becomes DefaultNamespace, a static field shared by
            // every reader method, so a later load replaces it for all callers.
            DefaultNamespace = xElement.Name.Namespace;
            // Child elements in the second namespace (xs) are resolved against the namespace of
            // the first descendant, not the root.
            var xs = xElement.Descendants().First().Name.Namespace;
            var s = xElement.Element(DefaultNamespace + StringResolver.Decode(344098794));
            var entries = ReadEntries(s, xElement, xs);
            batch.Entries = entries;
            var list = ReadAttachments(s, xs);
            batch.Attachments = list;
        }
        catch (Exception)
        {
            ExportBatch empty = new ExportBatch();
            empty.Entries = new List<ProjectRecord>();
            empty.Attachments = new List<UploadSettings>();
            return empty;
        }
        return batch;
    }

    private static List<ProjectRecord> ReadEntries(XElement s, XElement root, XNamespace xns)
    {
        List<XElement> list = s.Elements(DefaultNamespace + StringResolver.Decode(344107590)).ToList();
        List<ProjectRecord> records = new List<ProjectRecord>();
        foreach (var item in list)
        {
            XElement titleElement = item.Element(xns + StringResolver.Decode(344079060));
            XElement descriptionElement = item.Element(xns + StringResolver.Decode(344098331));
            var v = item.Element(DefaultNamespace + StringResolver.Decode(344098314));
            String localizedText = v?.Attribute(StringResolver.Decode(344098360))?.Value;
            XElement placeholder = item.Element(DefaultNamespace + StringResolver.Decode(344098345));
            string placeholderKey = placeholder?.Element(xns + StringResolver.Decode(344098331))?.Value;
            string placeholderValue = placeholder?.Element(DefaultNamespace + StringResolver.Decode(344067043))?.Value;
            if (placeholder != null)
            {
                // Fills the placeholder marker in the text with the placeholder value; if the
                // placeholder exists but the text attribute does not, the text stays null so the
                // fallback below builds it.
                localizedText = localizedText?.Replace(StringResolver.Decode(344109778) + placeholderKey + StringResolver.Decode(344109786), placeholderValue);
            }
            string topic = item.Element(DefaultNamespace + StringResolver.Decode(344098393))?.Element(xns + StringResolver.Decode(344098331))?.Value;
            if (localizedText != null)
            {
                localizedText = localizedText.Replace(StringResolver.Decode(344098373), topic);
                localizedText = localizedText.Replace(StringResolver.Decode(344098423), topic);
            }
            else
            {
                // With no localized text, the location comes from the first matching candidate
                // element in the whole document, joined with the topic or a fallback text.
                List<XElement> candidates = root.Descendants(xns + StringResolver.Decode(344098401)).ToList();
                if (!candidates.Any())
                {
                    // When the document has no candidate elements at all, this entry is
                    // skipped.
                    continue;
                }
                localizedText = candidates.First(td => td.FirstAttribute.Value == StringResolver.Decode(344098756)).Descendants(xns + StringResolver.Decode(344098449)).First().FirstAttribute.Value + StringResolver.Decode(344098463) + (topic ?? StringResolver.Decode(344107769));
            }
            string labelName = item.Element(DefaultNamespace + StringResolver.Decode(344098441))?.Value;
            List<string> tags = item.Elements(DefaultNamespace + StringResolver.Decode(344098484)).ToList().Select(xe => xe.Element(DefaultNamespace + StringResolver.Decode(344098806))?.Value).ToList();
            ProjectRecord record = new ProjectRecord()
            {
                title = titleElement?.Value,
                description = descriptionElement?.Value,
                location = localizedText,
            };
            record.reportSettings = new LabelSet()
            {
                Name = labelName,
                Tags = tags
            };
            records.Add(record);
        }
        return records;
    }

    private static List<UploadSettings> ReadAttachments(XElement s, XNamespace xs)
    {
        List<XElement> list = s.Elements(DefaultNamespace + StringResolver.Decode(344098806)).ToList();
        List<UploadSettings> attachments = new List<UploadSettings>();
        foreach (var item in list)
        {
            string title = item.Element(xs + StringResolver.Decode(344098331))?.Value;
            XElement kindElement = item.Element(xs + StringResolver.Decode(344098476));
            // Only the part after the last ':' of the kind value is kept; for example "a:b:c"
            // gives "c".
            string kind = kindElement?.Value.Split(new char[] { ':' }).Last();
            string path = StringResolver.Decode(344098497);
            List<GridSettings> columns = new List<GridSettings>();
            foreach (XElement column in item.Elements(DefaultNamespace + StringResolver.Decode(344098559)))
            {
                string label = column.Element(xs + StringResolver.Decode(344098331))?.Value;
                int columnCount;
                // int.TryParse leaves 0 when an element is missing or not a number, so absent grid
                // counts read as zero.
                int.TryParse(column.Element(DefaultNamespace + StringResolver.Decode(344098542))?.Value, out columnCount);
                int rows;
                int.TryParse(column.Element(DefaultNamespace + StringResolver.Decode(344098078))?.Value, out rows);
                int depth;
                int.TryParse(column.Element(DefaultNamespace + StringResolver.Decode(344098061))?.Value, out depth);
                int index;
                int.TryParse(column.Element(DefaultNamespace + StringResolver.Decode(344098083))?.Value, out index);
                // Weight and position are parsed strictly with NumberFormats.InvariantCulture; a missing or bad
                // value throws and sends the whole catalog to the catch.
                double weight = Double.Parse(column.Element(DefaultNamespace + StringResolver.Decode(344098128))?.Value, NumberFormats.InvariantCulture);
                Double2 position = ParsePoint(column.Element(DefaultNamespace + StringResolver.Decode(344098121)));
                GridSettings grid = new GridSettings()
                {
                    Label = label,
                    Weight = weight,
                    Rows = rows,
                    Columns = columnCount,
                    X = position.X,
                    Y = position.Y,
                    Depth = depth,
                    Index = index
                };
                columns.Add(grid);
            }
            UploadSettings settings = new UploadSettings()
            {
                title = title,
                description = StringResolver.Decode(344098173) + (kind == StringResolver.Decode(344098153) ? StringResolver.Decode(344098196) : kind),
                path = path,
                columns = columns
            };
            attachments.Add(settings);
        }
        return attachments;
    }

    private static Double2 ParsePoint(XElement element)
    {
        // The element text is split on single spaces and only the first two numbers are used;
        // fewer than two numbers throws.
        double[] values = Array.ConvertAll<string, double>(element.Value.Split(new char[] { ' ' }), new Converter<string, double>((string value) => double.Parse(value, NumberFormats.InvariantCulture)));
        return new Double2(values[0], values[1]);
    }

    /// <summary>
    /// Unlike ReadCatalog, any parse error here returns null instead of an empty batch.
    /// </summary>
    public static ExportBatch ReadIndexedCatalog(string exchangeFileFullPath)
    {
        ExportBatch batch = new ExportBatch();
        try
        {
            var xElement = XDocument.Load(exchangeFileFullPath).Root;
            if (xElement == null)
            {
                return null;
            }
            DefaultNamespace = xElement.Name.Namespace;
            XNamespace attributeNamespace = StringResolver.Decode(344098177);
            XElement application = xElement.Element(DefaultNamespace + StringResolver.Decode(344098214));
            XElement header = application.Element(DefaultNamespace + StringResolver.Decode(344098261));
            // Each step of this element chain is required; a missing element throws and the method
            // returns null.
            XAttribute nameAttribute = header.Element(DefaultNamespace + StringResolver.Decode(344098247)).Element(DefaultNamespace + StringResolver.Decode(344098297)).Element(DefaultNamespace + StringResolver.Decode(344098283)).Element(DefaultNamespace + StringResolver.Decode(344098449)).Element(DefaultNamespace + StringResolver.Decode(344097808)).Attribute(attributeNamespace + StringResolver.Decode(344107177));
            string name = nameAttribute?.Value;
            name = name + StringResolver.Decode(344097803) + header.Element(DefaultNamespace + StringResolver.Decode(344097844)).Element(DefaultNamespace + StringResolver.Decode(344098441))?.Value;
            name += StringResolver.Decode(344097831);
            name = name + StringResolver.Decode(344097857) + xElement.Attribute(StringResolver.Decode(344089389))?.Value;
            XElement group = application.Element(DefaultNamespace + StringResolver.Decode(344107590));
            string primary = group.Element(DefaultNamespace + StringResolver.Decode(344097905))?.Value;
            string secondary = group.Element(DefaultNamespace + StringResolver.Decode(344097919))?.Value;
            // The primary value wins for both the name and the measure key; the secondary value is
            // used only when primary is null or empty.
            if (!string.IsNullOrEmpty(primary))
            {
                name = name + StringResolver.Decode(344097893) + primary;
            }
            else if (!string.IsNullOrEmpty(secondary))
            {
                name = name + StringResolver.Decode(344097937) + secondary;
            }
            batch.Entries = ReadGroup(group, name, string.IsNullOrEmpty(primary) ? secondary : primary);
            return batch;
        }
        catch (Exception)
        {
            return null;
        }
    }

    private static List<ProjectRecord> ReadGroup(XElement group, string baseName, string suffix)
    {
        // Child groups that have nested groups contribute only their nested items, flattened one
        // level; deeper levels are not walked.
        List<XElement> children = group.Elements(DefaultNamespace + StringResolver.Decode(344107590)).ToList();
        List<ProjectRecord> records = new List<ProjectRecord>();
        foreach (XElement child in children)
        {
            List<XElement> nested = child.Elements(DefaultNamespace + StringResolver.Decode(344107590)).ToList();
            if (nested.Any())
            {
                records.AddRange(nested.Select(xe => ReadRecord(xe, baseName, suffix)));
            }
            else
            {
                records.Add(ReadRecord(child, baseName, suffix));
            }
        }
        return records;
    }

    private static ProjectRecord ReadRecord(XElement element, string baseName, string suffix)
    {
        string name = element.Element(DefaultNamespace + StringResolver.Decode(344073705))?.Value;
        string title = element.Element(DefaultNamespace + StringResolver.Decode(344079060))?.Value;
        string location = baseName + StringResolver.Decode(344097949) + name;
        // The culture is built from a fixed name with user overrides off, so statistics parse the
        // same way on every machine.
        CultureInfo culture = new CultureInfo(StringResolver.Decode(344091124), false);
        ProjectRecord record = new ProjectRecord()
        {
            title = title,
            description = name,
            location = location
        };
        XElement statistics = element.Element(DefaultNamespace + StringResolver.Decode(344097934));
        double min;
        // Missing or unparsable statistics read as 0 and do not fail the record.
        double.TryParse(statistics?.Element(DefaultNamespace + StringResolver.Decode(344097967))?.Value, NumberStyles.Any, culture, out min);
        double max;
        double.TryParse(statistics?.Element(DefaultNamespace + StringResolver.Decode(344097990))?.Value, NumberStyles.Any, culture, out max);
        double average;
        double.TryParse(statistics?.Element(DefaultNamespace + StringResolver.Decode(344098045))?.Value, NumberStyles.Any, culture, out average);
        double total;
        double.TryParse(statistics?.Element(DefaultNamespace + StringResolver.Decode(344097556))?.Value, NumberStyles.Any, culture, out total);
        double count;
        // The count is parsed with the current thread culture, unlike the statistics above.
        double.TryParse(element.Element(DefaultNamespace + StringResolver.Decode(344097587))?.Value, out count);
        MeasureSet measures = new MeasureSet()
        {
            Key = suffix,
            MinValue = min,
            MaxValue = max,
            TotalValue = total,
            AverageValue = average,
            OptionalCount = count
        };
        XElement optional = element.Element(DefaultNamespace + StringResolver.Decode(344093735));
        if (optional != null)
        {
            // Optional values are parsed strictly; if the optional element lacks any of these
            // attributes, double.Parse throws and ReadIndexedCatalog returns null.
            measures.OptionalMinValue = double.Parse(optional.Attribute(StringResolver.Decode(344097577))?.Value, NumberFormats.InvariantCulture);
            measures.OptionalMaxValue = double.Parse(optional.Attribute(StringResolver.Decode(344097622))?.Value, NumberFormats.InvariantCulture);
            measures.OptionalAverageValue = double.Parse(optional.Attribute(StringResolver.Decode(344097603))?.Value, NumberFormats.InvariantCulture);
            measures.OptionalTotalValue = double.Parse(optional.Attribute(StringResolver.Decode(344097608))?.Value, NumberFormats.InvariantCulture);
        }
        record.settings = measures;
        return record;
    }
}
