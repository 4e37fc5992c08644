/*
 * Turns an XML project file into lists of ExportRecord and Group objects, reads UTF-16 text blocks
 * out of a binary file by key, and defines two attributes that each carry one string. ReadFile and
 * ReadSummary each load the document, store the root's namespace in the static XmlNamespace, then
 * pass elements to private readers that look up children by names taken from StringTable.cxg.
 * Those readers rely on XmlNamespace having been set by the entry point that called them, and
 * every call overwrites that shared field. DataBlockReader loads a whole file once in its
 * constructor; DecodeBlock then searches those bytes for an encoded key and decodes the bytes
 * starting at the match.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

/// <summary>
/// Obrada XML datoteke i pretvaranje u strukturirane objekte
/// </summary>
internal sealed class ProjectXmlReader
{
    /// <summary>
    /// Globalni namespace element - inicijalno prazan
    /// </summary>
    public static XNamespace XmlNamespace = string.Empty;

    /// <summary>
    /// Učitava XML datoteku i vraća linije i grupe
    /// </summary>
    /// <param name="filePath">Putanja do XML datoteke</param>
    /// <returns>Struktura sa listom linija i grupa</returns>
    public static ParseResult ReadFile(string filePath)
    {
        // Any exception while loading or reading lands in the catch below and yields a ParseResult
        // with empty lists rather than null. This covers a missing file, malformed XML and a
        // missing required element.
        try
        {
            // Učitaj XML dokument
            var doc = XDocument.Load(filePath);
            XElement root = doc.Root;

            if (root is null)
            {
                // Callers must handle both this null and the empty lists that the catch returns.
                return null;
            }

            // The namespace is kept in the shared static field so that ReadLines and ReadGroups
            // can combine it with element names.
            XmlNamespace = root.Name.Namespace;
            // A second namespace is taken from the first descendant in document order. If the root
            // has no descendants, First throws and the catch returns empty lists.
            var nestedNamespace = root.Descendants().First().Name.Namespace;

            // The same element feeds both readers. If it is missing, ReadLines calls Elements on
            // null, which throws, and ReadFile returns the empty result.
            var headerAndLines = root.Element(XmlNamespace + StringTable.cxg(-417476524));
            var newLines = ReadLines(headerAndLines, root, nestedNamespace);

            var newSections = ReadGroups(headerAndLines, nestedNamespace);

            // Kreiraj i vrati strukturu sa linijama i grupama
            ParseResult container = new ParseResult();
            container.dws = newLines;
            container.dwt = newSections;

            return container;
        }
        catch (Exception)
        {
            // A parse failure therefore looks the same to callers as a file that has no lines or
            // groups.
            return new ParseResult { dws = new List<ExportRecord>(), dwt = new List<Group>() };
        }
    }

    /// <summary>
    /// Priprema sve linije i prilagođuje ih prema potrebi
    /// </summary>
    /// <param name="headerElement">Header XML element</param>
    /// <param name="fullDocument">Kompletan root element</param>
    /// <param name="nestedNamespace">Ugniježđeni XML namespace</param>
    /// <returns>Lista pripremljenih linija</returns>
	private static List<ExportRecord> ReadLines(XElement headerElement, XElement fullDocument, XNamespace nestedNamespace)
	{
		// Get all lines from header element
		List<XElement> headerLines = headerElement.Elements(XmlNamespace + StringTable.cxg(-417464840)).ToList();
        // Holds one ExportRecord per line element, in document order, except for lines skipped by
        // the continue below.
        var containerForLines = new List<ExportRecord>();

		// Process each line
		foreach (var lineElement in headerLines)
        {
			XElement currentHeader = lineElement;
			// Code and summary are looked up in the nested namespace, while the menu uses the root
			// namespace. A child that sits in the other namespace is not found, and its value
			// stays null.
			XElement codeElement = currentHeader.Element(nestedNamespace + StringTable.cxg(-417501846));
            XElement summaryElement = currentHeader.Element(nestedNamespace + StringTable.cxg(-417476187));
            XElement menuElement = currentHeader.Element(XmlNamespace + StringTable.cxg(-417476172));

			// menuText is null when either the menu element or its attribute is missing.
			string menuText = menuElement?.Attribute(StringTable.cxg(-417476218))?.Value;
			XElement referenceElement = currentHeader.Element(XmlNamespace + StringTable.cxg(-417476201));
			string programRef = referenceElement?.Element(nestedNamespace + StringTable.cxg(-417476187))?.Value;
            string referenceReplacement = referenceElement?.Element(XmlNamespace + StringTable.cxg(-417506211))?.Value;

            // The substitution runs only when a reference element exists. The text formed from two
            // fixed parts around programRef is replaced by referenceReplacement, and a null
            // replacement simply removes it.
            if (referenceElement != null)
            {
                // menuText is null here when the menu element or its attribute is absent, and
                // then stays null so the fallback below builds it.
                menuText = menuText?.Replace(StringTable.cxg(-417471124) + programRef + StringTable.cxg(-417471132), referenceReplacement);
            }

            // This value is null when either the outer element or its inner element is missing.
            var priceElementPortion = currentHeader.Element(XmlNamespace + StringTable.cxg(-417476121))?.Element(nestedNamespace + StringTable.cxg(-417476187))?.Value;
			if (menuText != null)
            {
                // Two different placeholders both receive the same value. A null
                // priceElementPortion removes them.
                menuText = menuText.Replace(StringTable.cxg(-417476101), priceElementPortion);
                menuText = menuText.Replace(StringTable.cxg(-417476151), priceElementPortion);
            }
			else
            {
                // The search covers the whole document, not only this line, so every line without
                // menu text gets its prefix from the same category element.
                var categoryLines = fullDocument.Descendants(nestedNamespace + StringTable.cxg(-417476129)).ToList();

                if (!categoryLines.Any())
                {
                    // When there are no category elements, this line is skipped.
                    continue;
                }

				// First throws if no category's first attribute matches, or if the match has no
				// such descendant. That exception leaves the loop and makes ReadFile return empty
				// lists. A missing price is replaced by a fixed text.
				menuText = categoryLines.First(x => x.FirstAttribute.Value == StringTable.cxg(-417476486))
					.Descendants(nestedNamespace + StringTable.cxg(-417476305)).First().FirstAttribute.Value
					+ StringTable.cxg(-417476319) + (priceElementPortion ?? StringTable.cxg(-417465017));
			}

            string unitType = currentHeader.Element(XmlNamespace + StringTable.cxg(-417476297))?.Value;

            // Each matching child contributes exactly one entry, or null when it lacks the inner
            // element, so list positions follow child order.
            List<string> descComponents = currentHeader
                .Elements(XmlNamespace + StringTable.cxg(-417476342))
                .ToList()
                .Select(d => d.Element(XmlNamespace + StringTable.cxg(-417476536))
                          ?.Value)                       // (NULL ako ne postoji)
                .ToList();

            // Create new line element combining all properties
            var newHeader = new ExportRecord
            {
                code = codeElement?.Value,
                name = summaryElement?.Value,
                path = menuText,
                col = new TagGroup() { title = unitType, tags = descComponents }
            };
            containerForLines.Add(newHeader);
		}

		return containerForLines;
	}

    /// <summary>
    /// Unpacks the XML nested structure into groups of items
    /// </summary>
    /// <param name="headerElement">Header XML element</param>
    /// <param name="nestedNamespace">Ugniježđeni XML namespace</param>
    /// <returns>Lista pripremljenih grupa</returns>
    private static List<Group> ReadGroups(XElement headerElement, XNamespace nestedNamespace)
    {
        // Sections are read from the same header element as the lines.
        var listOfSections = new List<Group>{};
        XElement section;
        string sectionName;
        string tradeCode;
        string categoryCode;
        List<ElementMetrics> listOfLines;

        // Get all sections from header element
        List<XElement> unpackedXML = headerElement.Elements(XmlNamespace + StringTable.cxg(-417476536)).ToList();
		
		// Process each section
		foreach (var sectionContext in unpackedXML)
        {
            // The shared variables are reassigned on every pass, so no value carries over from the
            // previous section.
            section = sectionContext.Element(nestedNamespace + StringTable.cxg(-417476187));

            if (section is null)
            {
                sectionName = null;
            } 
            else
            {
                sectionName = section.Value;
            }

            // Only the text after the last colon is kept: "a:b:c" gives "c". A value with no colon
            // is kept whole, and a missing element gives null.
            tradeCode = sectionContext.Element(nestedNamespace + StringTable.cxg(-417476334))?.Value.Split(':').Last();
			// Every group receives the same fixed category text.
			categoryCode = StringTable.cxg(-417476225);
			listOfLines = new List<ElementMetrics>();

			foreach (var line in sectionContext.Elements(XmlNamespace + StringTable.cxg(-417476287)))
            {
                string lineDescription = line.Element(nestedNamespace + StringTable.cxg(-417476187))?.Value;

                // TryParse leaves 0 when the element is missing or not an integer, so absent
                // indices and spans become 0 instead of failing.
                int.TryParse(line.Element(XmlNamespace + StringTable.cxg(-417476272))?.Value, out int rowIndex);
                int.TryParse(line.Element(XmlNamespace + StringTable.cxg(-417475936))?.Value, out int columnIndex);
                int.TryParse(line.Element(XmlNamespace + StringTable.cxg(-417475917))?.Value, out int rowSpan);
                int.TryParse(line.Element(XmlNamespace + StringTable.cxg(-417475939))?.Value, out int columnSpan);

                // The weight, unlike the indices, is required. A missing element passes null to
                // double.Parse, which throws, and ReadFile then returns empty lists.
                double weight = double.Parse(
                                line.Element(XmlNamespace + StringTable.cxg(-417475858))?.Value,
                                Formats.jjo);

				// Convert to coordinates
				Double2 coordinates = ParsePoint(line.Element(XmlNamespace + StringTable.cxg(-417475849)));

				// Kreiramo Line objekt
				ElementMetrics newLine = new ElementMetrics
                {
					label = lineDescription,
					weight = weight,
					columnIndex = columnIndex,
					rowIndex = rowIndex,
					offsetX = coordinates.X,
					offsetY = coordinates.Y,
					rowSpan = rowSpan,
					columnSpan = columnSpan
                };
                listOfLines.Add(newLine);
			}

            // gew is a fixed prefix plus tradeCode, or plus a substitute text when tradeCode
            // equals one particular text. A null tradeCode appends nothing.
            Group sectionEntity = new Group
            {
				gev = sectionName,
				gew = StringTable.cxg(-417475901) + (tradeCode == StringTable.cxg(-417475881) ? StringTable.cxg(-417476054) : tradeCode),
				gex = categoryCode,
				gey = listOfLines
            };
            listOfSections.Add(sectionEntity);
		}
        return listOfSections;
    }

    /// <summary>
    /// Parses a space separated pair of numbers into a point
    /// </summary>
    /// <param name="element">Element holding the coordinates</param>
    /// <returns>New coordinates on their respective axes</returns>
    private static Double2 ParsePoint(XElement element)
    {
        // Splits on single spaces, so "3 4" gives the point (3, 4). Doubled spaces create empty
        // parts that double.Parse throws on, fewer than two parts makes vs[1] throw, and parts
        // after the second are parsed but ignored.
        var parts = element.Value.Split(' ');
		double[] vs = Array.ConvertAll(
            parts, s => double.Parse(s, Formats.jjo));
        Double2 newVectors = new Double2(vs[0], vs[1]);
		return newVectors;
	}

    /// <summary>
    /// Učitava XML datoteku i vraća sumarne informacije i listu linija
    /// </summary>
    /// <param name="filePath">Putanja do XML datoteke</param>
    /// <returns>Informacije struct u koji je upakirana lista svih linija</returns>
    public static ParseResult ReadSummary(string filePath)
    {
        // Unlike ReadFile, failure here returns null rather than empty lists.
        try
        {
            // Učitaj XML dokument
            var doc = XDocument.Load(filePath);
            XElement root = doc.Root;

            if (root is null)
            {
                return null;
            }

            XmlNamespace = root.Name.Namespace;
            // A second namespace built from a fixed text qualifies one attribute name in the chain
            // below.
            XNamespace ddd = (XNamespace) StringTable.cxg(-417476033);

            var containingElement = root.Element(XmlNamespace + StringTable.cxg(-417476072));
            var contractElement = containingElement.Element(XmlNamespace + StringTable.cxg(-417475989));

            // All five nested elements must exist, or the chain throws and the method returns
            // null. A missing final attribute only leaves subheaderElements null.
            var subheaderElements = contractElement.Element(XmlNamespace + StringTable.cxg(-417475975))
                .Element(XmlNamespace + StringTable.cxg(-417476025))
                .Element(XmlNamespace + StringTable.cxg(-417476011))
                .Element(XmlNamespace + StringTable.cxg(-417476305))
                .Element(XmlNamespace + StringTable.cxg(-417475666))
                .Attribute(ddd + StringTable.cxg(-417464553));

            // Appending to a null string in C# treats it as empty, so the name still builds when
            // the first value is missing.
            string newFileName = subheaderElements?.Value;
            // The intermediate element is required, but its child may be absent.
            newFileName += StringTable.cxg(-417475659) + contractElement.Element(XmlNamespace + StringTable.cxg(-417475702)).Element(XmlNamespace + StringTable.cxg(-417476297))?.Value;
            newFileName += StringTable.cxg(-417475687);
            newFileName += StringTable.cxg(-417475585) + root.Attribute(StringTable.cxg(-417516397))?.Value;

            // The same element name identifies this header, each line under it and each nested
            // line in ReadFlattenedLines.
            var projectHeader = containingElement.Element(XmlNamespace + StringTable.cxg(-417464840));

            var newBuildingname = projectHeader.Element(XmlNamespace + StringTable.cxg(-417475633))?.Value;
            var newShortBuildingName = projectHeader.Element(XmlNamespace + StringTable.cxg(-417475647))?.Value;

            // The full building name wins, and the short name is used only when the full one is
            // null or empty. Each is preceded by its own separator text, and the same preference
            // picks the buildingName passed below.
            if (!string.IsNullOrEmpty(newBuildingname))
            {
				newFileName = newFileName + StringTable.cxg(-417475621) + newBuildingname;
			}
            else if (!string.IsNullOrEmpty(newShortBuildingName))
            {
                newFileName = newFileName + StringTable.cxg(-417475793) + newShortBuildingName;
			}

            List<ExportRecord> newLines = ReadFlattenedLines(projectHeader, newFileName, string.IsNullOrEmpty(newBuildingname) ? newShortBuildingName : newBuildingname);

            // Kreiraj i vrati strukturu sa linijama
            ParseResult containerForData = new ParseResult();
            containerForData.dws = newLines;

            return containerForData;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Reads two levels only. A line with child lines of the same name is replaced by those
    /// children, so a line with children A and B yields records for A and B but none for itself. A
    /// line without children becomes one record, and grandchildren are never turned into records.
    /// </summary>
    private static List<ExportRecord> ReadFlattenedLines(XElement projectHeader, string buildingDescription, string buildingName)
    {
        // Get all lines from header element
        List<XElement> headerLines = projectHeader.Elements(XmlNamespace + StringTable.cxg(-417464840)).ToList();
        var linesContainer = new List<ExportRecord>{};

        // Process each line
        foreach (var lineElement in headerLines)
        {
            // Flatten one level of nested lines
            List<XElement> flattenLines = lineElement.Elements(XmlNamespace + StringTable.cxg(-417464840)).ToList();
            if (flattenLines.Any())
            {
                linesContainer.AddRange(flattenLines.Select(nestedLine => CreateRecord(nestedLine, buildingDescription, buildingName)));
            }
            else
            {
                linesContainer.Add(CreateRecord(lineElement, buildingDescription, buildingName));
            }

        }
        return linesContainer;
    }

    /// <summary>
    /// Builds one record whose code and name come from two child values and whose path joins
    /// rootBuilding, a separator text and that name. The numeric values go into a DimensionRecord
    /// stored in settings.
    /// </summary>
    private static ExportRecord CreateRecord(XElement flattenElemnt, string rootBuilding, string buildingName)
    {
		string OriginalContext = flattenElemnt.Element(XmlNamespace + StringTable.cxg(-417500585))?.Value;

		string title = flattenElemnt.Element(XmlNamespace + StringTable.cxg(-417501846))?.Value;

		var currentBuildingClassText = rootBuilding + StringTable.cxg(-417475805) + OriginalContext;
		// The culture is fixed by name with user overrides turned off, so number parsing does not
		// follow the machine's regional settings.
		var invCultureInfo = new CultureInfo(StringTable.cxg(-417513910), false);

		var computedNewElement = new ExportRecord();

		computedNewElement.code = title;
		computedNewElement.name = OriginalContext;
		computedNewElement.path = currentBuildingClassText;

		//
		// Parsiraj numeričke vrijednosti
		//
		var measuresElement = flattenElemnt.Element(XmlNamespace + StringTable.cxg(-417475792));

		var currentBuildingQuantity = measuresElement?.Element(XmlNamespace + StringTable.cxg(-417475823))
		                         ?.Value;
		// Each TryParse leaves 0 when the value is missing or unreadable. NumberStyles.Any also
		// accepts group separators, currency symbols, exponents and parenthesised negatives as
		// that culture defines them.
		double.TryParse(currentBuildingQuantity,
		                NumberStyles.Any,           // ← važno
		                invCultureInfo,
		                out var parsedQuantity);

		var currentBuildingLowerPrice = measuresElement?.Element(XmlNamespace + StringTable.cxg(-417475720))
		                             ?.Value;
		double.TryParse(currentBuildingLowerPrice,
		                NumberStyles.Any,
		                invCultureInfo,
		                out var lowerAmount);

		var currentBuildingUpperPrice = measuresElement?.Element(XmlNamespace + StringTable.cxg(-417475773))
		                             ?.Value;
		double.TryParse(currentBuildingUpperPrice,
		                NumberStyles.Any,
		                invCultureInfo,
		                out var upperAmount);

		var currentBuildingBothPrices = measuresElement?.Element(XmlNamespace + StringTable.cxg(-417475414))
		                             ?.Value;
		double.TryParse(currentBuildingBothPrices,
		                NumberStyles.Any,
		                invCultureInfo,
		                out var pricesIncluded);

		var buildingTotalAmount = flattenElemnt.Element(XmlNamespace + StringTable.cxg(-417475443))
		                             ?.Value;
		// This parse uses the same fixed culture as the values above.
		double.TryParse(buildingTotalAmount,
		                NumberStyles.Any,
		                invCultureInfo,
		                out var resultAmount);

		// Gradi strukturu bez memberInitializer-a
		DimensionRecord buildingParsedElement = new DimensionRecord();
		// The assignment order differs from the reading order: lowerAmount goes to height,
		// pricesIncluded to thickness and upperAmount to depth. Keep this pairing when editing.
		buildingParsedElement.code = buildingName;
		buildingParsedElement.width = parsedQuantity;
		buildingParsedElement.height = lowerAmount;
		buildingParsedElement.thickness = pricesIncluded;
		buildingParsedElement.depth = upperAmount;
		buildingParsedElement.tolerance = resultAmount;

		var newLine = buildingParsedElement;

		// Dodaj opcionalne vrijednosti ako postoje
		var countAndPointsSpecifiedEle = flattenElemnt.Element(XmlNamespace + StringTable.cxg(-417520743));
		// The four values are optional as a group, but once the element exists each attribute is
		// required. A missing one sends null to double.Parse, which throws and makes ReadSummary
		// return null.
		if (countAndPointsSpecifiedEle != null)
		{
			newLine.minimumValue = double.Parse(countAndPointsSpecifiedEle
			                           .Attribute(StringTable.cxg(-417475433))?
			                           .Value, Formats.jjo);
			newLine.maximumValue = double.Parse(countAndPointsSpecifiedEle
			                           .Attribute(StringTable.cxg(-417475352))?
			                           .Value, Formats.jjo);
			newLine.stepValue = double.Parse(countAndPointsSpecifiedEle
			                           .Attribute(StringTable.cxg(-417475331))?
			                           .Value, Formats.jjo);
			newLine.buf = double.Parse(countAndPointsSpecifiedEle
			                           .Attribute(StringTable.cxg(-417475338))?
			                           .Value, Formats.jjo);
		}

		computedNewElement.settings = newLine;

		return computedNewElement;
	}

}

/// <summary>
/// Attribute carrying a label text
/// </summary>
[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
public sealed class LabelAttribute3 : Attribute
{
    private readonly string label;

    /// <summary>
    /// The argument is stored as given, with no check.
    /// </summary>
    public LabelAttribute3([NotNull] string label)
    {
        this.label = label;
    }

    [NotNull]
    public string Label
    {
        get { return label; }
    }
}

/// <summary>
/// Reads a binary file and extracts Unicode text blocks found after a key
/// </summary>
public sealed class DataBlockReader
{
    private string filePath;
    /// <summary>
    /// Holds the entire file, or null if the read in the constructor failed.
    /// </summary>
    private byte[] content;

    /// <summary>
    /// The file is read only here, and later DecodeBlock calls search these bytes without opening
    /// the file again.
    /// </summary>
    public DataBlockReader(string path)
    {
        content = ReadContent(path);
    }

    /// <summary>
    /// Encodes key as UTF-16 little-endian, finds its first occurrence and decodes length bytes
    /// from the match, so the result begins with the key text itself. A key that is not found
    /// returns null, and error is set only by the three file-system catches.
    /// </summary>
    public string DecodeBlock(string key, int length, out string error)
    {
        error = null;
        try
        {
            byte[] keyBytes = Encoding.Unicode.GetBytes(key);
            int position = IndexOf(content, keyBytes);
            if (position > 0)
            {
                UnicodeEncoding encoding = new UnicodeEncoding();
                // Take stops at the end of content, so an overlong length yields a shorter block.
                // Length 10 gives five characters, while an odd count leaves a final byte that the
                // decoder turns into a replacement character.
                byte[] block = content.Skip(position).Take(length)
                                      .ToArray();
                // For this one key, only the value from the first line is returned.
                if (key == StringTable.cxg(-417499212))
                {
                    return ExtractValue(encoding.GetString(block));
                }
                return encoding.GetString(block);
            }
            
            return null;
        }
        catch (DirectoryNotFoundException e)
        {
            // The catch order matters: DirectoryNotFoundException and FileNotFoundException derive
            // from IOException, so they must come first to get their own messages.
            error = StringTable.cxg(-417499239) + filePath + StringTable.cxg(-417499157) + e.Message;
            return null;
        }
        catch (FileNotFoundException e)
        {
            error = StringTable.cxg(-417499192) + Path.GetFileName(filePath) + StringTable.cxg(-417499157) + e.Message;
            return null;
        }
        catch (IOException e)
        {
            error = StringTable.cxg(-417499192) + Path.GetFileName(filePath) + StringTable.cxg(-417500752) + e.Message;
            return null;
        }
        catch (Exception)
        {
            // Any other exception, including one caused by null content, returns null and leaves
            // error null.
            return null;
        }
    }

    public string ExtractCode(string value)
    {
        if (value == null)
        {
            return null;
        }
        // Returns the four characters after the first occurrence of a fixed text; if the text is
        // absent, IndexOf gives -1 and the four start at index 0. For example, a match at index 3
        // returns characters 4 to 7, and fewer than four characters left makes Substring throw
        // ArgumentOutOfRangeException.
        return value.Substring(value.IndexOf(StringTable.cxg(-417500752)) + 1, 4);
    }

    public bool MatchesPrefix(string prefix, string value)
    {
        if (string.IsNullOrWhiteSpace(prefix) || string.IsNullOrWhiteSpace(value))
            return false;

        // Compares prefix with everything before the last hyphen. "ab-cd-7" yields "ab-cd", so
        // prefix "ab-cd" matches but "ab" does not, and a value without a hyphen never matches.
        int separatorIndex = value.LastIndexOf('-');
        if (separatorIndex < 0)
            return false;

        return prefix == value.Substring(0, separatorIndex);
    }

    private byte[] ReadContent(string path)
    {
        try
        {
            // The file is opened read-only and closed by the using block. A missing or unreadable
            // file gives null instead of an exception.
            using (BinaryReader reader = new BinaryReader(File.Open(path, FileMode.Open,
                                                                   FileAccess.Read)))
            {
                // The whole file is read, using the stream length as the byte count.
                return reader.ReadBytes((int)reader.BaseStream.Length);
            }
        }
        catch (Exception)
        {
            return null;
        }
    }

    private string ExtractValue(string text)
    {
        if (text == null) 
            return null;

        // Takes the first line and returns the trimmed part between its first and second colon.
        // "Key: value\nrest" gives "value", and "a: b: c" gives "b". With no colon on the first
        // line, [1] throws, and DecodeBlock's catch turns that into null.
        return text.Split('\n')[0].Split(':')[1].Trim();
    }

    private int IndexOf(byte[] source, byte[] pattern)
    {
        // Tries every start offset, so the worst-case cost is the source length times the pattern
        // length. An empty pattern matches at 0.
        for (int start = 0; start <= source.Length - pattern.Length; start++)
        {
            if (MatchesAt(source, pattern, start))
            {
                return start;
            }
        }
        return -1;
    }

    private bool MatchesAt(byte[] source, byte[] pattern, int offset)
    {
        // IndexOf's loop bound already ensures this condition, but the check keeps MatchesAt
        // within range on its own.
        if (pattern.Length + offset > source.Length)
        {
            return false;
        }
        for (int index = 0; index < pattern.Length; index++)
        {
            if (pattern[index] != source[index + offset])
            {
                return false;
            }
        }
        return true;
    }
}

/// <summary>
/// Attribute carrying a tag text
/// </summary>
[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
public sealed class TagAttribute : Attribute
{
    /// <summary>
    /// Set once in the constructor and exposed only through Tag, with no check on the value.
    /// </summary>
    private readonly string tag;

    public TagAttribute([NotNull] string tag)
    {
        this.tag = tag;
    }

    [NotNull]
    public string Tag
    {
        get
        {
            return tag;
        }
    }
}
