using System.Collections.Generic;
using System.Runtime.InteropServices;
using PluginCore.RPC;

[ComVisible(false)]
public sealed class ViewSiteState : ViewSite
{
    private int? projectId;
    private List<CADModulesEnum> cadRights;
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

    public List<CADModulesEnum> GetCadRights()
    {
        return cadRights;
    }

    public void SetCadRights(List<CADModulesEnum> value)
    {
        cadRights = value;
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

    public void ApplyProjectSetting(PluginProjectSetting setting)
    {
        SetProjectId(setting.ProjectID);
        SetPhotoUrl(setting.PhotoURL);
        SetIsBlocked(setting.IsBlocked);
        SetIsFavorited(setting.IsFavorited);
        SetCadRights(setting.CADRights);
    }

    /// <summary>
    /// Product items carry no project id, and their rights are always just Upload.
    /// </summary>
    public void ApplyProductItem(ProductItem item)
    {
        SetProjectId(null);
        SetPhotoUrl(item.PhotoUrl);
        SetIsBlocked(item.Blocked);
        SetIsFavorited(item.IsFavorite);
        SetCadRights(new List<CADModulesEnum> { CADModulesEnum.Upload });
    }
}
