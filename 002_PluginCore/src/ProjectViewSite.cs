/*
 * View site for one project or product, holding its id, permitted CAD modules, favourite and
 * blocked flags, and photo address. ApplySetting fills these fields from a project setting, and
 * ApplyProduct fills them from a product item.
 */
using PluginCore.RPC;
using System.Collections.Generic;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class ProjectViewSite : ViewSite
{
    private int? projectId;
    /// <summary>
    /// This stays null until a list is set directly or through one of the Apply methods.
    /// </summary>
    private List<CADModulesEnum> cadModules;
    private bool isFavorited;
    private string photoUrl;
    private bool isBlocked;
    public int? GetProjectId()
    {
        return projectId;
    }

    public void SetProjectId(int? value)
    {
        projectId = value;
    }

    public List<CADModulesEnum> GetCadModules()
    {
        return cadModules;
    }

    public void SetCadModules(List<CADModulesEnum> value)
    {
        cadModules = value;
    }

    public bool GetIsFavorited()
    {
        return isFavorited;
    }

    public void SetIsFavorited(bool value)
    {
        isFavorited = value;
    }

    public string GetPhotoUrl()
    {
        return photoUrl;
    }

    public void SetPhotoUrl(string value)
    {
        photoUrl = value;
    }

    public bool GetIsBlocked()
    {
        return isBlocked;
    }

    public void SetIsBlocked(bool value)
    {
        isBlocked = value;
    }

    public void ApplySetting(PluginProjectSetting setting)
    {
        SetProjectId(setting.ProjectID);
        SetPhotoUrl(setting.PhotoURL);
        SetIsBlocked(setting.IsBlocked);
        SetIsFavorited(setting.IsFavorited);
        // The setting's list is stored as given, not copied, so later changes to it show up here.
        SetCadModules(setting.CADRights);
    }

    public void ApplyProduct(ProductItem product)
    {
        // A product carries no project id, so any earlier id is cleared. The module list is fixed
        // to Upload alone, and a new list is built on each call.
        SetProjectId(null);
        SetPhotoUrl(product.PhotoUrl);
        SetIsBlocked(product.Blocked);
        SetIsFavorited(product.IsFavorite);
        SetCadModules(new List<CADModulesEnum> { CADModulesEnum.Upload });
    }
}
