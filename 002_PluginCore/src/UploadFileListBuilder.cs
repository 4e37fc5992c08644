/*
 * Turns exported drawings and model sections into the list of PluginWeb_File records for an
 * upload. ExportDrawings searches the export request once for existing box files and splits them
 * by their ModelFile flag. Drawings are matched against non-model files and models against model
 * files. Each drawing is matched by a key computed from its guid and then stamped with last upload
 * dates. A single model yields a pair of linked records stamped with the building upload date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PluginCore.RPC;
using PluginCore.Shared.Models;
using PluginCore.Upload.RPC.Models;

internal sealed class UploadFileListBuilder
{
	private readonly TypeNameBinder exportRequest;

	private readonly CadServiceClient service;

	private readonly BuildingModel buildingModel;

	private readonly DrawingExportSettings settings;

	private readonly SelectionExport selection;

	public UploadFileListBuilder(TypeNameBinder exportRequest, CadServiceClient service, BuildingModel buildingModel, DrawingExportSettings settings, SelectionExport selection)
	{
		this.exportRequest = exportRequest;
		this.service = service;
		this.buildingModel = buildingModel;
		this.settings = settings;
		this.selection = selection;
	}

	public List<PluginWeb_File> ExportDrawings(List<WebPluginData> drawings, List<ReportSection> models, List<KeyValueStringString> properties)
	{
		// With no models, firstModelName is null and the search falls back to the building model's
		// file name.
		List<CAD_BoxFile> boxFiles = SearchBoxFiles(exportRequest, buildingModel, properties, models.Any(), models.FirstOrDefault()?.Name);
		List<PluginWeb_File> list = new List<PluginWeb_File>();
		if (drawings.Count > 0)
		{
			list.AddRange(CreateDrawingFiles(drawings, boxFiles.Where((CAD_BoxFile arg1) => !arg1.ModelFile).ToList(), buildingModel));
		}
		if (models.Count > 0)
		{
			list.AddRange(CreateModelFiles(models, boxFiles.Where((CAD_BoxFile arg) => arg.ModelFile).ToList()));
		}
		return list;
	}

	private List<PluginWeb_File> CreateDrawingFiles(List<WebPluginData> drawings, List<CAD_BoxFile> boxFiles, BuildingModel model)
	{
		UploadFileMapper uploadFileMapper = new UploadFileMapper();
		List<PluginWeb_File> list = new List<PluginWeb_File>();
		foreach (WebPluginData eachDrawing in drawings)
		{
			// The lookup key comes from the drawing guid and the building model's external id, and
			// the box file it finds may be null, which is passed on unchanged.
			string jediName = SaltedHasher.HashIfMarked(eachDrawing.Guid, model.ExternalID, null);
			CAD_BoxFile cadBox = boxFiles.Find((CAD_BoxFile arg) => arg.ExternalID == jediName);
			PluginWeb_File item = uploadFileMapper.UploadFile(eachDrawing, cadBox, jediName, selection);
			list.Add(item);
		}
		DrawingExporter.ApplyLastUploadDates(BuildingUploadState.BuildExternalIdMap(settings), list, settings);
		return list;
	}

	private List<PluginWeb_File> CreateModelFiles(List<ReportSection> models, List<CAD_BoxFile> boxFiles)
	{
		ModelFileFactory modelFileFactory = new ModelFileFactory();
		UploadFileBuilder uploadFileBuilder = new UploadFileBuilder();
		List<PluginWeb_File> list = new List<PluginWeb_File>();
		if (models.Count <= 0)
		{
			// An empty model list returns before any upload date is applied.
			return list;
		}
		if (models.Count == 1)
		{
			CAD_BoxFile cAD_BoxFile = boxFiles.Find((CAD_BoxFile arg) => arg.ModelFile);
			if (cAD_BoxFile == null)
			{
				// Without a model box file, nothing is produced for the model and no dates are
				// applied.
				ErrorLogger.GetInstance().Log("No .3Dm file.", null, false, false);
				return list;
			}
			ReportSection model = models.Single();
			PluginWeb_File item = modelFileFactory.UploadFile(model, cAD_BoxFile, model.Guid, selection);
			PluginWeb_File pluginWeb_File = uploadFileBuilder.UploadFile(model, cAD_BoxFile, model.Guid, selection);
			// Links the second record to the first through its parent guid.
			pluginWeb_File.ParentGuid = item.Guid;
			list.Add(item);
			list.Add(pluginWeb_File);
		}
		else
		{
			// More than one model section is rejected outright.
			throw new NotSupportedException("Have not managed to upload several model files in one upload while developing this code... yet.");
		}
		DrawingExporter.ApplyBuildingUploadDate(list, settings);
		return list;
	}

	private List<CAD_BoxFile> SearchBoxFiles(TypeNameBinder request, BuildingModel model, List<KeyValueStringString> properties, bool hasModels, string firstModelName)
	{
		string fileStem = StringHelpers.GetBaseFileName(firstModelName ?? model.FileName);
		// A BuildingModelID of 0 is sent as null, so 0 becomes null while 42 stays 42.
		int? buildingModelId = ((model.BuildingModelID == 0) ? null : new int?(model.BuildingModelID));
		return request.SearchFiles(properties, hasModels, fileStem, buildingModelId, model.BuildingBaseID);
	}
}
