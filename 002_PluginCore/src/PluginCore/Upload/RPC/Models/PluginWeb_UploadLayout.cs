using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Models;

/// <summary>
/// Layout of the upload component
/// </summary>
internal class PluginWeb_UploadLayout
{
    public PluginWeb_UploadLayout()
    {

    }

    /// <summary>
    /// Definition group of the initial column set
    /// </summary>
    public List<PluginWeb_CustomColumn> CustomColumns { get; set; } = new List<PluginWeb_CustomColumn>();

    /// <summary>
    /// Custom buttons
    /// </summary>
    public List<PluginWeb_CustomButton> CustomButtons { get; set; } = new List<PluginWeb_CustomButton>();

    /// <summary>
    /// Adds the column only if a unique property or definition.
    /// </summary>
    /// <param name="columnToBeAdded">The column to be added.</param>
    public void AddColumnIfUnique(PluginWeb_CustomColumn columnToBeAdded)
    {
        // Columns count as duplicates when their PropertyDefinitionMasterId values are equal,
        // whatever their names; two columns with no property ID also match each other.
        var existingColumn = CustomColumns.Find(a => a.PropertyDefinitionMasterId == columnToBeAdded.PropertyDefinitionMasterId);

        //If Column by MasterPropertyId is null then add else log that the column is not unique to layout
        if (existingColumn == null)
        {
            // Only the first column for a given property is kept, so the order of calls decides
            // which name and settings win.
            CustomColumns.Add(columnToBeAdded);
        }
        else
        {
            // The format string takes the column name as {0} and the property master ID as {1}.
            string messageString = string.Format((UpdateContent.ConfigurationDevelopmentPropertyNameCode), columnToBeAdded.Name, columnToBeAdded.PropertyDefinitionMasterId);

            // The skipped column is only logged and nothing is thrown, so the caller gets no sign
            // that the column was dropped.
            ErrorLogger.GetInstance().Log(messageString, null, false, false);
        }
    }
}
