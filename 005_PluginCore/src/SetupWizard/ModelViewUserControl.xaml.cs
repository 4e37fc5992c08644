/*
 * Checks a set of export files and their property values before handing them on, and reads rule
 * errors out of a message string. Submit runs ValidateFiles, then the settings validator, then a
 * dropdown check on each file's properties, stopping at the first failure with a message box. Only
 * when all of these pass does it copy the combo box choices and the file list into the shared
 * options and call completionCallback. LoadPropertyMap separately fills the options' ErrorList
 * from an XML block found inside a message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using PluginCore.RPC;
using PluginCore;


namespace SetupWizard
{
    public sealed partial class AssetGridView : UserControl, IExportPage
    {

        public void Submit()
        {


            List<string> warnings;
            ValidationResult result;
            List<string> errors;
            // With no callback set, Submit does nothing at all, not even validation.
            if (completionCallback != null)
            {
                // The file list is built once here and is also the list stored in
                // Options.InputFiles at the end.
                List<PririLorFile> list = GetViewModel().List.Select(a => a.File).ToList();

                try
                {
                    if (ValidateFiles(list)==false) {
                        return;
                    }
                    // Collects the property names marked Delete from both the Reuse and
                    // InformationRequired items; these go to the settings validator with the
                    // files.
                    List<string> propnames = GetViewModel().Options.Reuse.Concat(GetViewModel().Options.InformationRequired).ToList().Where(a => a.State == ExportOptions.ExportItem.ItemState.Delete).Select(a => a.PropertyName).ToList();
                    result = GetViewModel().Settings.Validate(list, propnames, GetOptions().AdditionalInformation, false);
                    if (result != null)
                    {
                        errors = result.errors;
                        if (errors != null && errors.Any())
                        {
                            // Any validator error blocks submission unless IsErrorMessageNeeded
                            // returns true.
                            if (!GetOptions().Debugger.IsErrorMessageNeeded())
                            {
                                MessageBox.Show(string.Join("\n\n", errors));
                                return;
                            }
                            else
                            {
                                // In that mode a single "put_model_could_not_be_constructed" error
                                // is let through; two or more errors, or any other single error,
                                // still stop here.
                                if (errors.Count() > 1 || !errors.Contains("put_model_could_not_be_constructed"))
                                {
                                    MessageBox.Show(string.Join("\n\n", errors));
                                    return;
                                }
                            }
                        }
                        // Warnings are shown but do not stop submission.
                        warnings = result.warnings;
                        if (warnings != null && warnings.Any())
                        {
                            MessageBox.Show(string.Join("\n\n", warnings));
                        }
                    }
                }
                catch (Exception error)
                {
                    Logger.GetInstance().Log("Submission failed: " + error.Message, null, true, true);
                    // A ServiceException shows its own message first, then the general message
                    // below as a second dialog.
                    if (error is ExportClient.ServiceException)
                    {

                        MessageBox.Show(error.Message);
                    }

                    // An UnavailableException gets the "service could not be reached" text; every
                    // other exception gets the general text.
                    MessageBox.Show(error is ExportClient.UnavailableException ? "The service could not be reached. Please try again later." : "General error occurred when transferring model information during the submission, please contact WelbeRo.");
                    return;
                }



                foreach (ColumnViewModel.BoxFileViewModel fileItem in GetViewModel().List)
                {
                    // Model files are checked against columns whose Types include Model; other
                    // files are checked against Drawing columns in the loop below.
                    if (fileItem.File.ModelFile)
                    {
                        foreach (ColumnViewModel.PropertyItem property in fileItem.Properties)
                        {
                            ColumnToPropertyMatcher matcher = new ColumnToPropertyMatcher();
                            matcher.Item = property;
                            int columnIndex = GetViewModel().Columns.FindIndex(matcher.MatchesProperty);
                            // A property with no matching column is always checked. For example,
                            // FindIndex returning -1 makes applies true.
                            bool applies = columnIndex >= 0 ? GetViewModel().Columns[columnIndex].Types.Contains(AssetTypeEnum.Model) : true;
                            // Fails when the property has dropdown values but none is shown as
                            // chosen. Because this is a single &, both sides are always evaluated.
                            if ((property.DropdownValues.Count > 0 && property.DisplayValue == null) & applies)
                            {
                                MessageBox.Show("No values in " + property.ItemProperty.PropertyName + ", please upload proper database or contact WelbeRo");
                                return;
                            }
                        }
                        continue;
                    }

                    foreach (ColumnViewModel.PropertyItem property in fileItem.Properties)
                    {
                        ColumnMatcher matcher = new ColumnMatcher();
                        matcher.Context = property;
                        int columnIndex = GetViewModel().Columns.FindIndex(matcher.MatchesColumn);
                        bool applies = columnIndex >= 0 ? GetViewModel().Columns[columnIndex].Types.Contains(AssetTypeEnum.Drawing) : true;
                        if ((property.DropdownValues.Count > 0 && property.DisplayValue == null) & applies)
                        {
                            MessageBox.Show("No values in " + property.ItemProperty.PropertyName + ", please upload proper database or contact WelbeRo");
                            return;
                        }
                    }
                }


                // Clearing first stops entries from an earlier Submit from staying in the map or
                // clashing with Add on the same combo box name.
                GetOptions().ErrorMessage.Clear();
                // Only combo boxes with a selection are recorded, keyed by their control name.
                foreach (ComboBox combobox in nav)
                {
                    if (combobox.SelectedItem != null)
                    {
                        GetOptions().ErrorMessage.Add(combobox.Name, combobox.SelectedItem.ToString());
                    }

                }

                GetViewModel().Options.InputFiles = list;
                GetViewModel().Options.ResultFileId = null;
                GetViewModel().Options.LogMessage = GetViewModel().LogMessage;
                GetViewModel().Options.SelectedPackageId = GetViewModel().SelectedPackage?.PackageId;
                completionCallback();

            }

        }


        /// <summary>
        /// Runs the file-level checks in order and returns false at the first one that fails, after
        /// showing its message. Later checks are therefore never reached for a list that already
        /// failed.
        /// </summary>
        private bool ValidateFiles(List<PririLorFile> files) {

            if (files.Any(a => string.IsNullOrWhiteSpace(a.Name)))
            {
                MessageBox.Show("All filepaths must have filename.");
                return false;
            }
            // More than one file flagged as a model file is rejected, and the message lists all
            // their names.
            if (files.Count(a => a.ModelFile) > 1)
            {
                var modelfilenames = files.Where(a => a.ModelFile == true).Select(a => a.Name).ToArray();
                MessageBox.Show("The following model files are uploaded: " + string.Join(", ", modelfilenames) + ". Ensure only one model file is uploaded. Delete extra model files and try again.","Error");
                return false;
            }
   
            // A package is required only when PackagesRequired is set.
            if (GetViewModel().PackagesRequired && GetViewModel().SelectedPackage == null)
            {
                MessageBox.Show("Please choose correct conformance rule, then try again.");
                return false;
            }

            if (files.Any(a => !a.FolderID.HasValue))
            {
                MessageBox.Show("Something is wrong with file paths. Please try again and contact support if the error persists.");
                return false;
            }
            // Any file for which IsModelFileAllowed returns true triggers the model extension
            // message.
            if (files.Any(IsModelFileAllowed))
            {
                if (GetViewModel().Options.FileTypes.AllowedModelExtension.Count() == 1)
                {
                    MessageBox.Show("Model file type should have this file type: " + GetViewModel().Options.FileTypes.AllowedModelExtension.Single());
                }
                else {
                    MessageBox.Show("Model file type should have one of these file types: " + string.Join(", ", GetViewModel().Options.FileTypes.AllowedModelExtension));
                }

                return false;
            }
            // Non-model files must end with one of the allowed drawing extensions; the comparison
            // uses EndsWith with default string rules.
            if (files.Any(a => !a.ModelFile & !GetViewModel().Options.FileTypes.AllowedDrawingExtension.Any(ex => a.Name.EndsWith(ex))))
            {
                if (GetViewModel().Options.FileTypes.AllowedDrawingExtension.Count() == 1)
                {
                    MessageBox.Show("Drawing file type should have this file type: " + GetViewModel().Options.FileTypes.AllowedDrawingExtension.Single());
                }
                else
                {
                    MessageBox.Show("Drawing file type should have one of these file types: " + string.Join(", ", GetViewModel().Options.FileTypes.AllowedDrawingExtension));

                }
                return false;
            }

            // Rejects a file whose whole name equals an allowed extension. For example, a name of
            // exactly ".pdf" when ".pdf" is allowed.
            if (files.Any(atr => GetViewModel().Options.FileTypes.AllowedDrawingExtension.Contains(atr.Name) || GetViewModel().Options.FileTypes.AllowedModelExtension.Contains(atr.Name)))
            {
                MessageBox.Show("All filepaths must have filename.");
                return false;
            }
            return true;
        }
        /// <summary>
        /// A null message, or one without the marker, leaves ErrorList untouched.
        /// </summary>
        private void LoadPropertyMap(string message) {

            if (message == null)
            {
                return;

            }
            string substring = "<!--Ruleerrors:";
            int index = message.IndexOf(substring);


            if (index >= 0)
            {   try
                {
                    // Everything from the marker to the end of the message is parsed, so it must
                    // form a single XML document that starts with that comment.
                    string partofmessage = message.Substring(index);
                    message = partofmessage;

                    XDocument xdoc = XDocument.Parse(message);
                    // ErrorList is cleared only after parsing succeeds. An exception while reading
                    // attributes leaves the entries added so far.
                    GetOptions().ErrorList.Clear();
                    foreach (XElement outer in xdoc.Root.Elements("RuleError"))
                    {
                        // When a RuleID repeats, the first entry's Uploadobjects value is kept.
                        if (!GetOptions().ErrorList.ContainsKey(outer.Attribute("RuleID").Value))
                        {
                            GetOptions().ErrorList.Add(outer.Attribute("RuleID").Value, outer.Attribute("Uploadobjects").Value);
                        }

                    }
                }
                catch (Exception) { 
                
                }

           }
    }
    }
}
