/*
 * Backs a web view page where the user picks the properties that supply discipline and
 * sub-discipline codes, then writes the resulting codes onto every uploaded file. The constructor
 * points the view at a page named from the host title and GetContentName. ConfigureChannel exposes
 * a command wrapper, so calls from the page reach the public methods here. Most methods just
 * forward to the upload controller, its state or its host context. ApplySelection and SetCode are
 * the path by which a selection turns into property values on files.
 */
using PluginCore.RPC;
using PluginCore.Upload.RPC.Commands;
using PluginCore.Upload.RPC.Models;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class DisciplineMappingService : ViewRequest
{
    private const int DisciplinePropertyId = -994;
    private const int SubDisciplinePropertyId = -993;

    private readonly UploadControllerBase _controller;

    public DisciplineMappingService(UploadControllerBase controller, ServiceWebView webView) : base(controller, webView, 1000, 1200)
    {
        _controller = controller;
        // The address is the host title followed by GetContentName, joined by the separator string
        // from StringResolver.
        webView.Source = new Uri(string.Join(StringResolver.Decode(344105391), new string[] { controller.GetCommandHost().GetHostTitle(), GetContentName() }));
    }

    protected override string GetContentName()
    {
        return StringResolver.Decode(344145324);
    }

    public override void ConfigureChannel(ServiceWebView webView)
    {
        // The command object wraps this instance, so page calls land on this service's methods.
        DisciplineMappingServiceCommands commands = new DisciplineMappingServiceCommands(this);
        webView.TryRegisterService<DisciplineMappingServiceCommands>(commands);
    }

    public List<string> GetDisciplineNames()
    {
        return _controller.GetHostContext().GetNames();
    }

    public void ApplySelection(PluginWeb_DisciplineSelection selection)
    {
        // The selection is stored in controller state before any file code is written.
        _controller.GetState().ApplyDisciplineSelection(selection);
        if (!string.IsNullOrEmpty(selection.Discipline))
        {
            // Each level follows the same rule. A constant selection writes its constant value,
            // and a blank selection writes an empty string. Any other selection passes null, so
            // SetCode resolves the code per file. Constant is checked first, so it wins even if
            // the blank flag is also set.
            string disCode = string.Empty;
            if (selection.ConstantDiscipline)
                disCode = selection.ConstantValueDiscipline;
            else
            {
                if (!selection.BlankDiscipline)
                    disCode = null;
            }
            SetCode(selection.Discipline, DisciplinePropertyId, disCode);
            // Sub-discipline codes are written only inside the discipline branch, so with no
            // discipline chosen neither property changes.
            if (!string.IsNullOrEmpty(selection.SubDiscipline))
            {
                string subDisCode = string.Empty;
                if (selection.ConstantSubDiscipline)
                    subDisCode = selection.ConstantValueSubDiscipline;
                else
                {
                    if (!selection.BlankSubDiscipline)
                        subDisCode = null;
                }
                SetCode(selection.SubDiscipline, SubDisciplinePropertyId, subDisCode);
            }
        }
    }

    private void SetCode(string discipline, int propertyId, string newCode)
    {
        // Each uploaded file gets its own ProcessFiles call with a one-element id list.
        var fileIds = _controller.GetState().UploadedFiles.Select(file => file.Guid);
        foreach (var fileId in fileIds)
        {
            string ndlCode = newCode;
            // A null code means the value is looked up per file through TryResolve with the chosen
            // discipline. Whatever that returns, null included, is what gets written.
            if (ndlCode == null)
                ndlCode = _controller.GetHostContext().TryResolve(fileId, discipline);
            _controller.ProcessFiles(new List<string> { fileId }, propertyId, ndlCode);
        }
        // Runs once after the loop, even when no files were uploaded.
        _controller.SetColumnVisibility(propertyId);
    }

    public PluginWeb_DisciplineSelection GetSelection()
    {
        return _controller.GetState().GetLayoutController().GetSelection();
    }

    /// <summary>
    /// Builds the triple-dot menu entry for this page: the name is translated through
    /// SettingsCatalog, and the icon and menu key come from StringResolver.
    /// </summary>
    public static PluginWeb_CustomButton CreateCustomButton()
    {
        var result = new PluginWeb_CustomButton();
        result.Name = SettingsCatalog.Translate(StringResolver.Decode(344144907));
        result.Icon = StringResolver.Decode(344145388);
        result.Placement = ButtonPlacement.TRIPLE_DOT;
        result.CustomSettingsMenu = StringResolver.Decode(344145396);
        return result;
    }

    public List<PluginWeb_File> GetDrawingFiles()
    {
        return _controller.GetState().FindFiles(x => x.IsDrawing());
    }

    /// <summary>
    /// Always the same two entries, the master property and the CAD box property, each given as id
    /// and display name.
    /// </summary>
    public List<KeyValueIntString> GetDefaultOptions()
    {
        return new List<KeyValueIntString>()
        {
            new KeyValueIntString() {Key = PropertyProvider.MasterPropertyId, Value = PropertyProvider.Label},
            new KeyValueIntString() {Key = CadBoxPropertyBuilder.PropertyDefinitionId, Value = CadBoxPropertyBuilder.DisplayName}
        };
    }

    public List<KeyValueIntString> GetEnabledEntries()
    {
        var res = new List<KeyValueIntString>();
        var state = _controller.GetState();
        // Only columns whose IsAvailable returns true are listed, in the order FindColumns yields
        // them.
        foreach (var element in state.FindColumns(e => e.IsAvailable())) {
            res.Add(new KeyValueIntString()
            {
                Key = element.GetPropertyDefinitionId(), Value = element.GetDisplayName()
            });
        }
        return res;
    }

    public bool ValidateChanges(List<PluginWeb_PropertyChanges> changes)
    {
        // A null or empty list passes at once; otherwise the list is walked and the result is
        // still true.
        if (changes == null || changes.Count <= 0)
            return true;
        foreach (var file in changes)
        {
            file.Changes.Find(x => x.GetIntValue() == PropertyProvider.MasterPropertyId);
            file.Changes.Find(x => x.GetIntValue() == CadBoxPropertyBuilder.PropertyDefinitionId);
        }
        return true;
    }

    public string ResolveDiscipline(string key, int propertyId)
    {
        // Only the discipline and sub-discipline ids satisfy the condition handed to Guard.Always;
        // the value is then read from the controller by key and id.
        bool isDisciplineProperty = propertyId == SubDisciplinePropertyId || propertyId == DisciplinePropertyId;
        Guard.Always(isDisciplineProperty, string.Empty);
        return _controller.GetPropertyValue(key, propertyId);
    }

    public List<KeyValueIntString> LookupKeyValues(string fileId)
    {
        return _controller.GetPropertyValues(fileId);
    }
}
