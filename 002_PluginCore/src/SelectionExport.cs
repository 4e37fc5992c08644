/*
 * Keeps the upload choices a user made and moves them to and from an XML string. ToXmlString
 * writes a UserSelections element, optionally preceded by the file's selected geometry id. The
 * element holds a Discipline child, root attributes for the name format, staging area, discipline
 * and sub-discipline, one element per stored metadata field and a ModelGeneration child.
 * LoadFromFragment reads the same layout back from a previous upload's GeometrySelection and also
 * accepts discipline values on the Discipline child. Saving writes only the metadata fields that a
 * load stored, so a fresh instance writes none.
 */
using PluginCore.RPC;
using PluginCore.Upload.Models;
using PluginCore.Upload.RPC.Models;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

#region Auxiliary classes

/// <summary>
/// Stores selected by user field values
/// </summary>
internal sealed class SelectionExport
{
    #region Public fields

    /// <summary>
    /// Changes only when LoadFromFragment parses a NameFormat attribute as an integer; otherwise it
    /// stays 0.
    /// </summary>
    public int NameFormatIndex { get; private set; } = 0;

    #endregion

    #region Private fields
    /// <summary>
    /// These two are written as the Discipline element's Name and CategoryId attributes through
    /// GetCode and GetLabel, and LoadFromFragment reads them back into the same fields.
    /// </summary>
    private string _fileNameOverride = string.Empty; 
    private string _subDiscipline = string.Empty;
    private PluginWeb_DisciplineSelection _discipline = new PluginWeb_DisciplineSelection();
    /// <summary>
    /// Both stay null until LoadAdditionalFields runs, which then points them at one shared
    /// dictionary.
    /// </summary>
    private Dictionary<string, string> _additionalFields = null;
    private Dictionary<string, string> _oldFields = null;
    private string _stagingArea = null;
    private ModelGeneration modelGeneration;
    #endregion
    #region Public methods

    public string GetCode()
    {
        return _fileNameOverride;
    }

    private void SetCode(string viewName)
    {
        _fileNameOverride = viewName;
    }

    public string GetLabel()
    {
        return _subDiscipline;
    }

    private void SetLabel(string userSubDiscipline)
    {
        _subDiscipline = userSubDiscipline;
    }
    /// <summary>
    /// Retrieves the user discipline selection
    /// </summary>
    /// <returns></returns>
    public PluginWeb_DisciplineSelection GetSelection() 
    {
        return _discipline;
    }
    /// <summary>
    /// Set the discipline selection
    /// </summary>
    /// <param name="userDiscipline"></param>
    public void SetSelection(PluginWeb_DisciplineSelection userDiscipline)
    {
        _discipline = userDiscipline;
    }
    /// <summary>
    /// Gets the dictionary of additional metadata fields 
    /// </summary>
    /// <returns></returns>
    private Dictionary<string, string> GetAdditionalFields()
    {
        return _additionalFields;
    }
    /// <summary>
    /// Sets a dictionary of additional metadata fields 
    /// </summary>
    /// <param name="dictionary"></param>
    private void SetAdditionalFields(Dictionary<string, string> dictionary)
    {
        _additionalFields = dictionary;
    }

    /// <summary>
    /// Gets a dictionary of OLD fields
    /// </summary>
    /// <returns>Dictionary<string, string></returns>
    private Dictionary<string, string> GetPreviousFields()
    {
        return _oldFields;
    }
    /// <summary>
    /// Sets a dictionary of OLD fields
    /// </summary>
    /// <param name="dictionary"></param>
    private void SetPreviousFields(Dictionary<string, string> dictionary)
    {
        _oldFields = dictionary;
    }

    public string GetOptionalValue()
    {
        return _stagingArea;
    }

    public void SetOptionalValue(string area)
    {
        _stagingArea = area;
    }

    public ModelGeneration GetModelGeneration()
    {
        return modelGeneration;
    }

    private void SetModelGeneration(ModelGeneration generation)
    {
        modelGeneration = generation;
    }


    /// <summary>
    /// Converts the settings to xml
    /// </summary>
    /// <param name="fileGeometrySelection"></param>
    /// <param name="fileGeometry"></param>
    /// <returns></returns>
    public string ToXmlString(string fileGeometrySelection, PluginWeb_File fileGeometry)
    {
        var fileGeometrySelectionFull = string.Empty;
        
        // Add viewer selection
        var geometrySelection = FileAssetTypeProperty.GetSelectedId(fileGeometry);
        // The selected id is prefixed as plain text ahead of the XML; a null or empty id adds
        // nothing.
        if (!string.IsNullOrEmpty(geometrySelection))
        {
            fileGeometrySelectionFull += geometrySelection;
        }

        var xmlUserSelections = new XElement(XName.Get("UserSelections"));
        var xmlDiscipline = new XElement(XName.Get("Discipline"));
        xmlDiscipline.SetAttributeValue(XName.Get("Name"), this.GetCode());
        xmlDiscipline.SetAttributeValue(XName.Get("CategoryId"), this.GetLabel());
        xmlUserSelections.Add(xmlDiscipline);
        // NameFormat is always written, even when it is 0.
        xmlUserSelections.SetAttributeValue(XName.Get("NameFormat"), this.NameFormatIndex.ToString());
        if (!string.IsNullOrEmpty(this.GetOptionalValue()))
        {
            xmlUserSelections.SetAttributeValue(XName.Get("StagingArea"), this.GetOptionalValue());
        }
        // Discipline and metadata values are added as root attributes and child elements of
        // UserSelections.
        this.SaveDiscipline(xmlUserSelections);
        this.SaveAdditionalFields(xmlUserSelections);
        // This attribute is set only from the argument, not from any stored field, so
        // LoadFromFragment never restores it.
        if (!string.IsNullOrEmpty(fileGeometrySelection))
        {
            xmlUserSelections.SetAttributeValue(XName.Get("FileGeometrySelection"), fileGeometrySelection);
        }

        var modelGenerationElement= new XElement(XName.Get("ModelGeneration"));
        // The value is stored as the enum's text, which LoadFromFragment reads back with
        // Enum.Parse.
        modelGenerationElement.SetAttributeValue(XName.Get("Value"), GetModelGeneration());
        xmlUserSelections.Add(modelGenerationElement);
        fileGeometrySelectionFull += xmlUserSelections.ToString();
        return fileGeometrySelectionFull;

    }

    public void LoadFromFragment(PluginCore.RPC.ViewFragment previousUploadSettings)
    {
        // A null fragment or selection string leaves every field as it was.
        if (previousUploadSettings?.GeometrySelection == null)
        {
            return;
        }

        var xmlString = previousUploadSettings.GeometrySelection;

        // Parsing starts at the first ordinal match of a marker resolved through
        // StringResolver.Decode, so any leading text is dropped. With no match nothing is loaded,
        // and malformed XML after the match makes XDocument.Parse throw.
        var foundAt = xmlString.IndexOf(StringResolver.Decode(344065165), StringComparison.Ordinal);
        if (foundAt >= 0)
        {
            xmlString = xmlString.Substring(foundAt);
            var file = XDocument.Parse(xmlString);

            var userDisciplineElement = file.Root.Element("Discipline");
            if (userDisciplineElement != null)
            {
                var userDisciplineNameAttribute = userDisciplineElement.Attribute("Name");
                var nameFormatAttribute = userDisciplineElement.Attribute("CategoryId");
                // A missing Name or CategoryId attribute clears the matching field to an empty
                // string rather than keeping the old value.
                this.SetCode(userDisciplineNameAttribute == null ? string.Empty : userDisciplineNameAttribute.Value);
                this.SetLabel(nameFormatAttribute == null ? string.Empty : nameFormatAttribute.Value);
            }

            var attrForNameFormat = file.Root.Attribute(XName.Get("NameFormat"));
            if (attrForNameFormat != null)
            {
                // A NameFormat that does not parse as an integer keeps the current index.
                if (int.TryParse(attrForNameFormat.Value, out int parsedNameFormat))
                {
                    NameFormatIndex = parsedNameFormat;
                }
            }

            var attrForStagingArea = file.Root.Attribute(XName.Get("StagingArea"));
            if (attrForStagingArea != null)
            {
                SetOptionalValue(attrForStagingArea.Value);
            }

            this.LoadDiscipline(file);
            this.LoadAdditionalFields(file);

            var modelGenerationEntry = file.Root.Element("ModelGeneration")?.Attribute("Value");
            // With no ModelGeneration element the value becomes None; a Value that Enum.Parse
            // cannot match throws ArgumentException.
            SetModelGeneration(modelGenerationEntry == null ? 
                ModelGeneration.None : 
                (ModelGeneration)Enum.Parse(typeof(ModelGeneration), modelGenerationEntry.Value));
        }
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Loads the user selection value from the previous upload 
    /// </summary>
    /// <param name="file"></param>
    private void LoadDiscipline(XDocument file)
    {
        // Root attributes take precedence, and a plain Discipline wins over ConstantDiscipline.
        // Only when both are absent are the Discipline child's Discipline, ConstantDiscipline and
        // SubDiscipline attributes used.
        var previousDisciplineElement = file.Root.Attribute("Discipline");
        var previousConstantDiscipline = file.Root.Attribute("ConstantDiscipline");

        // These two branches set only the properties they name, so others such as
        // ConstantDiscipline keep whatever the selection already held.
        if (previousDisciplineElement != null)
        {
            GetSelection().Discipline = previousDisciplineElement.Value;
        } else if (previousConstantDiscipline != null)
        {
            this.GetSelection().ConstantDiscipline = true;
            this.GetSelection().ConstantValueDiscipline = previousConstantDiscipline.Value;
        }
        else
        {
            // Here every property is overwritten, with null or false wherever the attribute or
            // element is missing. XML from ToXmlString puts only Name and CategoryId on this
            // element. So when the root carries neither discipline attribute, the discipline
            // values are cleared.
            var older = file.Root.Element("Discipline");
            var olderConstantDiscipline = older?.Attribute("ConstantDiscipline");
            var olderDiscipline = older?.Attribute("Discipline");
            var olderSubDiscipline = older?.Attribute("SubDiscipline");

            this.GetSelection().ConstantValueDiscipline = olderConstantDiscipline?.Value;
            this.GetSelection().ConstantDiscipline = olderConstantDiscipline != null;
            this.GetSelection().Discipline = olderDiscipline?.Value;
            this.GetSelection().SubDiscipline = olderSubDiscipline?.Value;
        }

        // Root SubDiscipline attributes are read after the fallback, so they override any
        // SubDiscipline it set.
        var previousSubDisciplineElement = file.Root.Attribute("SubDiscipline");
        var previousConstantSubDiscipline = file.Root.Attribute("ConstantSubDiscipline");

        if (previousSubDisciplineElement != null)
        {
            GetSelection().SubDiscipline = previousSubDisciplineElement.Value;
        }
        else if (previousConstantSubDiscipline != null)
        {
            this.GetSelection().ConstantSubDiscipline = true;
            this.GetSelection().ConstantValueSubDiscipline = previousConstantSubDiscipline.Value;
        }
    }
    /// <summary>
    /// Saves the discipline selection in the current upload settings
    /// </summary>
    /// <param name="xmlSelections"></param>
    private void SaveDiscipline(XElement xmlSelections)
    {
        // Writes at most one attribute from each pair, preferring the constant value when its flag
        // is set; an empty plain value writes nothing.
        if (this.GetSelection().ConstantDiscipline)
        {
            xmlSelections.SetAttributeValue(XName.Get("ConstantDiscipline"), this.GetSelection().ConstantValueDiscipline);
        } else if (!string.IsNullOrEmpty(this.GetSelection().Discipline))
        {
            xmlSelections.SetAttributeValue(XName.Get("Discipline"), this.GetSelection().Discipline);
        }

        if (this.GetSelection().ConstantSubDiscipline)
        {
            xmlSelections.SetAttributeValue(XName.Get("ConstantSubDiscipline"), this.GetSelection().ConstantValueSubDiscipline);
        } else if (!string.IsNullOrEmpty(this.GetSelection().SubDiscipline))
        {
            xmlSelections.SetAttributeValue(XName.Get("SubDiscipline"), this.GetSelection().SubDiscipline);
        }
    }

    /// <summary>
    /// Load additional field values 
    /// </summary>
    /// <param name="file"></param>
    private void LoadAdditionalFields(XDocument file)
    {
        // A fresh dictionary replaces any earlier one. The same instance becomes both the
        // additional and the previous fields, so later edits to one show in the other.
        SetAdditionalFields(new Dictionary<string, string>());
        var previousMetadataFields = GetAdditionalFields();
        previousMetadataFields.Clear();
        
        foreach (var field in file.Root.Elements(XName.Get("AdditionalMetadataFields")))
        {
            // Duplicate names keep the first element's value; an element without a Name or Value
            // attribute makes .Value throw NullReferenceException.
            if (previousMetadataFields.ContainsKey(field.Attribute(XName.Get("Name")).Value))
            {
                continue;
            }

            previousMetadataFields.Add(field.Attribute(XName.Get("Name")).Value, field.Attribute(XName.Get("Value")).Value);
        }

        SetPreviousFields(previousMetadataFields);
    }
    /// <summary>
    /// Save additional field values 
    /// </summary>
    /// <param name="xmlLoaded"></param>
    private void SaveAdditionalFields(XElement xmlLoaded)
    {
        // This stays null until a load has run, so a fresh instance writes no metadata elements.
        if (GetPreviousFields() == null)
        {
            return;
        }

        // Each entry becomes its own AdditionalMetadataFields element with Name and Value
        // attributes, the layout that LoadAdditionalFields reads.
        foreach (var metadatumField in GetPreviousFields())
        {
            var additionalMetadataField = new XElement(XName.Get("AdditionalMetadataFields"));
            additionalMetadataField.SetAttributeValue(XName.Get("Name"), metadatumField.Key);
            additionalMetadataField.SetAttributeValue(XName.Get("Value"), metadatumField.Value);
            xmlLoaded.Add(additionalMetadataField);
        }
    }
    #endregion
}
#endregion
