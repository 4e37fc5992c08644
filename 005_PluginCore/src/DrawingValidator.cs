/*
 * Checks an export request before upload: whether it has files, whether it has a model, and
 * whether the license's drawing quota allows the new files. The quota check counts upload files
 * whose ExternalID is not among the upload's registered files and adds that count to the license's
 * UsedDrawings. The nested classes carry the state these checks need and add sub-validators to
 * polymorphic validators.
 */
using FluentValidation.Validators;
using PluginCore.RPC;
using PluginCore.Shared.Models;
using PluginCore.Upload.RPC.Models;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class DrawingValidator : ValidatorBase<ExportRequest> {
	private bool HasFiles(ExportRequest request) {
		return request.HasFiles();
	}

	private bool HasModel(ExportRequest request) {
		return request.HasModel();
	}

	/// <summary>
	/// Returns false when there is no license or when used plus new drawings exceed MaxDrawings; a
	/// MaxDrawings of zero or less skips the quota. Example: used 8, new 3, max 10 gives 11 &gt;
	/// 10, so false; with 2 new files the total of 10 passes.
	/// </summary>
	private bool IsWithinDrawingLimit(ExportRequest request) {
		DrawingValidator.UnregisteredFileFilter filter = new DrawingValidator.UnregisteredFileFilter();
		filter.Context = request;
		if (filter.Context.GetLicense() == null) {
			AppLogger.GetInstance().Log(StringTable.Get(-417567125), null, false, true);
			return false;
		}
		if (filter.Context.GetLicense().MaxDrawings > 0) {
			// IsNewFile fetches the registered-files dictionary again for each file counted.
			int newDrawings = Enumerable.Count<PluginWeb_File>(filter.Context.Upload.Files, new Func<PluginWeb_File, bool>(filter.IsNewFile));
			int usedDrawings = filter.Context.GetLicense().UsedDrawings;
			if (usedDrawings + newDrawings > filter.Context.GetLicense().MaxDrawings) {
				AppLogger.GetInstance().Log(string.Format(StringTable.Get(-417566817), newDrawings, usedDrawings, filter.Context.GetLicense().MaxDrawings), null, false, true);
				return false;
			}
		}
		return true;
	}

	[Serializable]
	private sealed class RuleSets {
		public static readonly DrawingValidator.RuleSets Instance = new DrawingValidator.RuleSets();
		public static Action<PolymorphicValidator<ExportRequest, PririLorFile>> PririLorFileRules;
		public static Action<PolymorphicValidator<ExportRequest, BuildingModel>> BuildingModelRules;

		internal void AddPririLorFileRule(PolymorphicValidator<ExportRequest, PririLorFile> validator) {
			validator.Add<PririLorFile>(new PririLorFileValidator());
		}

		internal void AddBuildingModelRule(PolymorphicValidator<ExportRequest, BuildingModel> validator) {
			validator.Add<BuildingModel>(new BuildingModelValidator(true));
		}
	}

	private sealed class FileSettingsRules {
		public PririLorSettings Settings;

		/// <summary>
		/// Both methods add the same rule built from Settings, so Settings must be assigned before
		/// either runs.
		/// </summary>
		internal void AddFileSettingsRuleFirst(PolymorphicValidator<ExportRequest, PluginWeb_File> validator) {
			validator.Add<PluginWeb_File>(new PririLorFileSettingsRule(this.Settings));
		}

		internal void AddFileSettingsRuleSecond(PolymorphicValidator<ExportRequest, PluginWeb_File> validator) {
			validator.Add<PluginWeb_File>(new PririLorFileSettingsRule(this.Settings));
		}
	}

	private sealed class UnregisteredFileFilter {
		public ExportRequest Context;

		internal bool IsNewFile(PluginWeb_File file) {
			Dictionary<string, string> registeredFiles = this.Context.Upload.GetRegisteredFiles();
			// A file counts as new only when its ExternalID is not a key; a null ExternalID makes
			// Dictionary.ContainsKey throw.
			return !registeredFiles.ContainsKey(file.ExternalID);
		}
	}
}
