/*
 * Defines one kind of upload property rule. Subclasses say which asset types it covers, how many
 * files it needs and which box property it produces. ProcessFiles keeps only files whose asset
 * type appears in GetAssetTypes and attaches a box property to each through AddUnique.
 * FindBoxProperty later locates that property by the policy's definition id.
 */
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;
using System.Collections.Generic;
using System.Linq;

internal abstract class FileUploadPolicy
{
	public abstract string GetDisplayName();

	public abstract bool RequiresFolder();

	public abstract int GetPropertyDefinitionId();

	public abstract PropertyTypeEnum GetPropertyType();

	public abstract List<AssetType> GetAssetTypes();

	public abstract int GetMaxFileCount();

	public abstract int GetMinFileCount();

	public abstract CAD_BoxProperty CreateBoxProperty();

	public abstract void ApplyToFiles(UploadControllerBase p0, List<PluginWeb_File> p1);

	public abstract bool TryValidateFile(UploadControllerBase p0, PluginWeb_File p1, object p2, ref string p3);

	public abstract string GetDisplayPath(PluginWeb_File p0);

	public abstract bool CanApply(UploadControllerBase p0);

	public virtual bool IsAvailable()
	{
		return true;
	}

	protected virtual List<PluginWeb_File> FilterFiles(List<PluginWeb_File> evidentFiles)
	{
		// GetAssetTypes is called again for every file, so an override that builds a new list pays
		// that cost per file.
		return evidentFiles.Where((PluginWeb_File x) => this.GetAssetTypes().Contains(x.FileAssetType)).ToList<PluginWeb_File>();
	}

	public void ProcessFiles(List<PluginWeb_File> files)
	{
		List<PluginWeb_File> obj = this.FilterFiles(files);
		obj.ForEach(delegate(PluginWeb_File file)
		{
			// CreateBoxProperty is called once per kept file, and AddUnique decides whether the
			// property is actually added.
			CAD_BoxProperty pt = this.CreateBoxProperty();
			BoxPropertyExtensions.AddUnique(file.Properties, pt);
		});
	}

	protected CAD_BoxProperty FindBoxProperty(PluginWeb_File file)
	{
		// Returns null when no property carries this policy's definition id; if several do, the
		// first one wins.
		return file.Properties.Find((CAD_BoxProperty p) => p.PropertyDefinitionMasterID == this.GetPropertyDefinitionId());
	}
}
