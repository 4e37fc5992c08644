/*
 * Handles the upload action of a settings view. It checks the view model's file list, then checks
 * the selection against a limit with deleted changes left out, then checks required property
 * values. Only then does it copy combo box choices and upload details into the options and invoke
 * onCompleted. Any failed check shows a MessageBox and returns without calling the callback.
 * Delegate fields on FileFilterCache are filled from FileFilterCache.Instance on first use and
 * reused afterwards. LoadSettingsXml fills LoadedOptions from a plugindata XML fragment.
 */
using PluginCore;
using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace BoxUpload
{
	public sealed partial class ColumnSettingsView
	{
		/// <summary>
		/// Does nothing without an onCompleted callback. Each check below returns early, so the
		/// callback runs only when every check passes.
		/// </summary>
		public void HandleUploadClick()
		{
			if (this.onCompleted == null)
				return;

			// The file list is captured once here, and this same list is validated and later
			// assigned to Options.Files.
			var list = this.GetViewModel().List.Select<PackageSelectorViewModel.ListItem, PririLorFile>(a => a.File).ToList<PririLorFile>();
			try
			{
				if (!this.ValidateFiles(list))
					return;

				// Pending and committed changes are combined, so a deletion from either one has
				// its external id passed to the limit check.
				var source = this.GetViewModel().Options.PendingChanges.Concat<UploadSession.ChangeRecord>(this.GetViewModel().Options.Changes);
				// The delegate is cached on the static field the first time, so later uploads skip
				// the lookup on Instance.
				var isDeleted = FileFilterCache.IsDeletedChange;
				if (isDeleted == null)
				{
					isDeleted = FileFilterCache.Instance.IsDeleted;
					FileFilterCache.IsDeletedChange = isDeleted;
				}
				var deletedChanges = source.Where<UploadSession.ChangeRecord>(isDeleted);
				var getExternalId = FileFilterCache.ExternalIdOfChange;
				if (getExternalId == null)
				{
					getExternalId = FileFilterCache.Instance.ExternalIdOf;
					FileFilterCache.ExternalIdOfChange = getExternalId;
				}

				var deletedIds = deletedChanges.Select<UploadSession.ChangeRecord, string>(getExternalId).ToList<string>();
				var valResult = this.GetViewModel().Settings.ValidateSelectionWithLimit(list, deletedIds, this.GetOptions().ViewCount, false);
				// A null result skips both error and warning handling, and the upload goes on.
				if (valResult != null)
				{
					var errors = valResult.errors;
					if (errors != null && errors.Any())
					{
						if (this.GetOptions().AuthContext.NeedsConversion())
						{
							// When AuthContext.NeedsConversion() is true, a single error that is exactly
							// "Diagnostic:" does not block the upload; any other error, or more
							// than one, stops it here.
							if (errors.Count > 1 || !errors.Contains("Diagnostic:"))
							{
								MessageBox.Show(string.Join("\n", errors));
								return;
							}
						}
						else
						{
							MessageBox.Show(string.Join("\n", errors));
							return;
						}
					}
					// Warnings are only shown; after the user dismisses them the upload continues.
					var warnings = valResult.warnings;
					if (warnings != null && warnings.Any())
						MessageBox.Show(string.Join("\n", warnings));
				}
			}
			catch (Exception ex)
			{
				// Any exception from the checks above ends the upload. An AuthenticationException
				// shows its own message and then the critical-error message too, because only
				// AuthException takes the warning branch.
				ErrorLogger.GetInstance().Log("Exception occurred in UpdateOptions: " + ex.Message, null, true, true);
				if (ex is TypeNameBinder.AuthenticationException)
					MessageBox.Show(ex.Message);
				if (ex is TypeNameBinder.AuthException)
					MessageBox.Show("There were non-critical warnings uploading the data. Please proceed with caution.");
				else
					MessageBox.Show("There was a critical error uploading the data.");
				return;
			}
			// Model files are checked against columns whose Types include Model, and all other
			// files against columns whose Types include Drawing.
			foreach (PackageSelectorViewModel.ListItem item in this.GetViewModel().List)
			{
				if (item.File.ModelFile)
				{
					foreach (PackageSelectorViewModel.ColumnInfo property in item.Properties)
					{
						var filter = new ColumnIdFilter();
						filter.Column = property;
						// FindIndex returns -1 when no column has this property's master id.
						var index = this.GetViewModel().PririLorColumns.FindIndex(new Predicate<PririLorColumn>(filter.MatchesMasterId));
						// A column missing from PririLorColumns counts as required; a found column
						// counts only if its Types include Model.
						var isRequired = index < 0 || this.GetViewModel().PririLorColumns[index].Types.Contains(AssetTypeEnum.Model);
						// A property blocks the upload only when it has dropdown choices, no
						// DisplayValue and is required. For example, three dropdown values, a null
						// DisplayValue and a column typed Model stops here, but a property with no
						// dropdown values never does.
						if ((filter.Column.DropdownValues.Count > 0 && filter.Column.DisplayValue == null) & isRequired)
						{
							MessageBox.Show("All values in the properties section are required for upload. The value for " + filter.Column.SourceProperty.PropertyName + " is empty.");
							return;
						}
					}
					continue;
				}
				foreach (PackageSelectorViewModel.ColumnInfo property in item.Properties)
				{
					var matcher = new ColumnIdFilter();
					matcher.Column = property;
					var index = this.GetViewModel().PririLorColumns.FindIndex(new Predicate<PririLorColumn>(matcher.MatchesMasterId));
					var isRequired = index < 0 || this.GetViewModel().PririLorColumns[index].Types.Contains(AssetTypeEnum.Drawing);
					if ((matcher.Column.DropdownValues.Count > 0 && matcher.Column.DisplayValue == null) & isRequired)
					{
						MessageBox.Show("All values in the properties section are required for upload. The value for " + matcher.Column.SourceProperty.PropertyName + " is empty.");
						return;
					}
				}
			}
			// Options are rebuilt from scratch on each upload, and a combo box with no selection
			// adds no key.
			this.GetOptions().Options.Clear();
			foreach (var comboBox in this.comboBoxes)
			{
				if (comboBox.SelectedItem != null)
					this.GetOptions().Options.Add(comboBox.Name, comboBox.SelectedItem.ToString());
			}
			this.GetViewModel().Options.Files = list;
			// SourceId is reset to null on every upload.
			this.GetViewModel().Options.SourceId = new int?();
			this.GetViewModel().Options.Note = this.GetViewModel().LogMessage;
			this.GetViewModel().Options.ProjectId = this.GetViewModel().SelectedPackage?.PackageId;
			// Called last, after Files, Note and ProjectId are all set.
			this.onCompleted();
		}

		/// <summary>
		/// Checks run in a fixed order, and the first failure shows its message and returns false.
		/// </summary>
		private bool ValidateFiles(List<PririLorFile> files)
		{
			var hasBlankName = FileFilterCache.HasName;
			if (hasBlankName == null)
			{
				hasBlankName = FileFilterCache.Instance.HasBlankName;
				FileFilterCache.HasName = hasBlankName;
			}
			if (files.Any<PririLorFile>(hasBlankName))
			{
				MessageBox.Show("One of the provided files did not exist");
				return false;
			}
			var withControlChars = files.Where<PririLorFile>(msg => TextUtilities.ContainsControlChar(msg.Name));
			var getName = FileFilterCache.FileNameOf;
			if (getName == null)
			{
				getName = FileFilterCache.Instance.GetName;
				FileFilterCache.FileNameOf = getName;
			}
			// Every name with a control character is gathered first, so one message lists all of
			// them.
			var badNames = withControlChars.Select<PririLorFile, string>(getName).ToArray<string>();
			if (badNames.Length != 0)
			{
				MessageBox.Show("The following file(s) cannot have special characters in Calbedex: " + string.Join(", ", badNames) + ". Please rename the file, reupload and try again.", "Error Uploading");
				return false;
			}
			if (this.GetViewModel().PackagesRequired && this.GetViewModel().SelectedPackage == null)
			{
				MessageBox.Show("A package must be selected for this project.");
				return false;
			}
			var hasNoFolder = FileFilterCache.IsFileEntry;
			if (hasNoFolder == null)
			{
				// A file without a FolderID counts as being at the root, and the root cannot be
				// uploaded to.
				hasNoFolder = file => !file.FolderID.HasValue;
				FileFilterCache.IsFileEntry = hasNoFolder;
			}
			if (files.Any<PririLorFile>(hasNoFolder))
			{
				MessageBox.Show("Please select a subfolder (this does not refer to a Calbedex Package), as we cannot upload to the root.");
				return false;
			}
			// A model file's name must end with one of the allowed model extensions, checked
			// through NameEndsWith.
			if (files.Any(pel =>
			{
				var filter = new FileNameFilter();
				filter.CadFile = pel;
				return filter.CadFile.ModelFile && !this.GetViewModel().Options.CadOptions.AllowedModelExtension.Any(new Func<string, bool>(filter.NameEndsWith));
			}))
			{
				// With exactly one allowed extension the message names it, otherwise it lists them
				// all comma-separated.
				if (this.GetViewModel().Options.CadOptions.AllowedModelExtension.Count == 1)
					MessageBox.Show("Only model files of format " + this.GetViewModel().Options.CadOptions.AllowedModelExtension.Single<string>());
				else
					MessageBox.Show("Only model files of format " + string.Join(", ", this.GetViewModel().Options.CadOptions.AllowedModelExtension));
				return false;
			}
			if (files.Any(pen =>
			{
				var matcher = new FileNameFilter();
				matcher.CadFile = pen;
				// The same rule applies to non-model files, checked against the allowed drawing
				// extensions.
				return !matcher.CadFile.ModelFile && !this.GetViewModel().Options.CadOptions.AllowedDrawingExtension.Any(new Func<string, bool>(matcher.NameEndsWith));
			}))
			{
				if (this.GetViewModel().Options.CadOptions.AllowedDrawingExtension.Count == 1)
					MessageBox.Show("Only drawing files of format " + this.GetViewModel().Options.CadOptions.AllowedDrawingExtension.Single<string>());
				else
					MessageBox.Show("Only drawing files of format " + string.Join(", ", this.GetViewModel().Options.CadOptions.AllowedDrawingExtension));
				return false;
			}
			// Rejects a file whose whole Name equals an entry in either extension list.
			if (files.Any(file =>
			{
				if (this.GetViewModel().Options.CadOptions.AllowedDrawingExtension.Contains(file.Name))
					return true;
				return this.GetViewModel().Options.CadOptions.AllowedModelExtension.Contains(file.Name);
			}))
			{
				MessageBox.Show("One of the provided files did not exist");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Null input is ignored. Any text before the first "&lt;plugindata" is dropped so that
		/// only the fragment is parsed.
		/// </summary>
		private void LoadSettingsXml(string xml)
		{
			if (xml == null)
				return;
			var start = xml.IndexOf("<plugindata");
			if (start >= 0)
			{
				try
				{
					var xdocument = XDocument.Parse(xml.Substring(start));
					// Parse comes before Clear, so input that fails to parse leaves the earlier
					// LoadedOptions as they were. An error inside the loop keeps the entries added
					// so far.
					this.GetOptions().LoadedOptions.Clear();
					foreach (var xelement in xdocument.Root.Elements((XName)"DataValue"))
					{
						// The first DataValue with a given Key wins, and later duplicates are
						// ignored.
						if (!this.GetOptions().LoadedOptions.ContainsKey(xelement.Attribute((XName)"Key").Value))
							this.GetOptions().LoadedOptions.Add(xelement.Attribute((XName)"Key").Value, xelement.Attribute((XName)"Value").Value);
					}
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
