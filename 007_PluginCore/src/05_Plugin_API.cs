/*
 * Supplies pieces of a plugin's file-upload workflow. These are a controller that opens and closes
 * a sync window on the UI thread, a collector that turns keyed points into indexed edge segments,
 * a read-only discipline text property for upload files, a four-string value type, and a base that
 * writes schema declarations from column and method definitions. The controller creates its window
 * in InitializeWindow and then shows or closes it through UiDispatcher, so InitializeWindow has to
 * run first. The discipline property reads and writes the TextValue of the box property with ID
 * -994 on each file. SchemaWriter subclasses supply body and suffix text, and the base joins them
 * and builds type-reference lines from the parameter descriptors it collects.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using Autodesk.Revit.DB;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal sealed class ProjectWindowController : PluginContext
{
    /// <summary>
    /// Set only in InitializeWindow; until then ApplySelectedEntry's UI callback does nothing.
    /// </summary>
    private SyncWindow window;
    
    protected override void ScheduleClose()
    {
        // Close runs on the UI thread. Closing raises the Closing event, which reaches
        // OnWindowClosing and from there CompleteClose.
        UiDispatcher.SendToUi(() =>
        {
            this.window.Close();
        }, null);
    }

    protected override void InitializeWindow()
    {
        DialogContent content = GetHost().Contents.GetContent(Dispatch.DispatchTarget.Static);
        this.window = new SyncWindow(content);
        // This subscription is what links any window close, whether started by the user or by
        // ScheduleClose, to CompleteClose.
        this.window.Closing += new System.ComponentModel.CancelEventHandler(OnWindowClosing);
    }

    private void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        if (this.window != null)
        {
            // Removing a newly created delegate works because delegates compare equal by target
            // and method. The handler is detached before CompleteClose, so a later Closing on the
            // same window will not run it again.
            this.window.Closing -= new System.ComponentModel.CancelEventHandler(OnWindowClosing);
        }

        CompleteClose();
    }

    protected override void ApplySelectedEntry()
    {
        // The null-conditional operator yields null when there is no current site, so the
        // exception is thrown on the calling thread before anything is queued to the UI.
        int? siteId = GetSiteProvider().GetCurrentSite()?.ID;
        if (!siteId.HasValue) throw new System.ArgumentNullException(ResourceDecoder.GetString(1125823900));
        UiDispatcher.SendToUi(() =>
        {
            if (this.window != null)
            {
                // The site ID is passed as its decimal string, so 42 becomes "42".
                this.window.Navigate(GetHost().GetProjectName(), ResourceDecoder.GetString(1125823968), siteId.Value.ToString());
                GetHost().ShowWindow(this.window);
                return;
            }
            return;
        }, null);
    }

    protected override void OnSessionEnd() { }
    protected override void OnSessionPause() { }
    protected override void OnDisposed() => Dispose();
    protected override DefaultPipeline CreateDefaultContext() => new DefaultAdapter();

    public override void SyncDropdownSelection(PluginWeb_File file)
    {
        // Finds the property with master ID -997 and passes its selected dropdown key to
        // ApplyPropertyValue. If the property, its dropdown value or the selected entry is
        // missing, null is applied instead.
        this.ApplyPropertyValue(file, -997, file.Properties.Find((property) => property.PropertyDefinitionMasterID == -997)?.DropdownValue?.SelectedEntry?.Key);
    }
}

internal sealed class ElementCollector
{
    public ProjectSource Context;
    public List<EdgeSegment> Segments = new List<EdgeSegment>();
    public Bounds2D Bounds = new Bounds2D();

    public ElementCollector(ProjectSource source)
    {
        this.Context = source;
    }

    /// <summary>
    /// Gives each distinct key a dense index in first-seen order and keeps keys parallel to those
    /// indices. For example, keys A, B, A get indices 0, 1, 0, and keys ends as [A, B]. Each call
    /// still adds a segment tagged with the source Id and widens Bounds to cover the point.
    /// </summary>
    public void AddSegment(Float2 point, VertexKey key, Dictionary<VertexKey, uint> indices, List<VertexKey> keys)
    {
        if (!indices.TryGetValue(key, out uint value))
        {
            value = (uint)indices.Count;
            indices.Add(key, value);
            keys.Add(key);
        }

        this.Segments.Add(new EdgeSegment(point, value, this.Context.Id));
        this.Bounds.Include(point.X, point.Y);
    }
}

internal sealed class DisciplinePropertyDefinition : BoxProperty
{
    /// <summary>
    /// Computed once when the type initializes and then reused by every getter below.
    /// </summary>
    public static readonly string DisplayName = SettingsCatalog.Translate(ResourceDecoder.GetString(1125783082));
    public static readonly int PropertyId = -994;
    
    public override string GetDisplayName() => DisplayName;
    public override bool GetIsEditable() => false;
    public override int GetPropertyDefinitionId() => PropertyId;
    public override List<ExportItemKind> GetRequiredForAssetTypes() => new() { ExportItemKind.Drawing, ExportItemKind.View };
    public override int GetMaxLength() => 100;
    public override int GetSortOrder() => 19;
    public override PropertyTypeEnum GetPropertyType() => PropertyTypeEnum.Text;
    
    /// <summary>
    /// Returns a fresh instance each call. Display value, name and property name all hold the
    /// display name, and both value slots start as null.
    /// </summary>
    public override CAD_BoxProperty CreateBoxProperty()
    {
        CAD_BoxProperty result = new CAD_BoxProperty();
        result.DisplayValue = GetDisplayName();
        result.Name = GetDisplayName();
        result.PropertyName = GetDisplayName();
        result.RequiredForAssetTypes = AssetTypeConverter.ToAssetTypes(GetRequiredForAssetTypes());
        result.PropertyDefinitionMasterID = GetPropertyDefinitionId();
        result.IsEditable = GetIsEditable();
        result.PropertyType = GetPropertyType();
        result.TextValue = null;
        result.DropdownValue = null;
        return result;
    }

    public static string GetTextValue(PluginWeb_File file)
    {
        // Tolerates a null file. It returns null when the file is null, the property is absent or
        // its text is unset.
        CAD_BoxProperty result = file?.GetPropertyIfExists(DisciplinePropertyDefinition.PropertyId);
        if (result is not null && result.TextValue is not null)
        {
            return result.TextValue;
        }
        return null;
    }

    /// <summary>
    /// Returns true at the first file whose property text is not blank. Files without the property
    /// are skipped, and an upload with no files yields false.
    /// </summary>
    public override bool AnyFileHasValue(PluginContext context)
    {
        CAD_BoxProperty result = null;
        bool result2 = false;
        foreach (PluginWeb_File file in context.GetUpload().Files)
        {
            result = file.GetPropertyIfExists(this.GetPropertyDefinitionId());
            if (result is null)
            {
                continue;
            }
            if (!string.IsNullOrWhiteSpace(result.TextValue))
            {
                result2 = true;
                break;
            }
        }
        return result2;
    }

    public override void ApplyDiscipline(PluginContext context, List<PluginWeb_File> files)
    {
        // With no discipline selection nothing is written, so every file keeps its current text.
        PluginWeb_DisciplineSelection selection = context.GetUpload().GetDisciplineSettings().GetSelection();
        if (selection == null)
        {
            return;
        }
        foreach (PluginWeb_File file in files)
        {
            CAD_BoxProperty result = this.FindProperty(file);
            if (result == null)
            {
                continue;
            }
            // Constant mode takes precedence over per-file resolution and writes the constant even
            // when it is null or blank.
            if (selection.ConstantDiscipline)
            {
                result.TextValue = selection.ConstantValueDiscipline;
                continue;
            }
            // With a blank discipline and constant mode off, the file's existing text is left
            // unchanged.
            if (!string.IsNullOrWhiteSpace(selection.Discipline))
            {
                result.TextValue = context.GetDisciplineService().ResolveDiscipline(file.Guid, selection.Discipline);
            }
        }
    }

    public override bool TrySetValue(PluginContext context, PluginWeb_File file, object value, ref string message)
    {
        CAD_BoxProperty result = this.FindProperty(file);
        if (result == null)
        {
            message = file.Name + ResourceDecoder.GetString(1125848479);
            return false;
        }
        // Convert.ToString turns a null value into an empty string, so null fails the blank check
        // below instead of throwing.
        string text = Convert.ToString(value);
        if (string.IsNullOrWhiteSpace(text))
        {
            message = ResourceDecoder.GetString(1125848508);
            return false;
        }
        result.TextValue = text;
        return true;
    }

    public override string ReadValue(PluginWeb_File file)
    {
        string result = DisciplinePropertyDefinition.GetTextValue(file);
        return result;
    }
}

public struct TextQuad
{
    public string Primary;
    public string Secondary;
    public string Tertiary;
    public string Quaternary;

    public TextQuad(string primary, string secondary, string tertiary, string quaternary)
    {
        this.Primary = primary;
        this.Secondary = secondary;
        this.Tertiary = tertiary;
        this.Quaternary = quaternary;
    }
}

internal abstract class SchemaWriter
{
    protected readonly List<MethodDefinition> EntityItems;
    protected readonly List<ColumnDefinition> ReferenceItems;
    private readonly TagReplacer replacer;
    /// <summary>
    /// Holds one decoded name. EnsureNotReserved rejects any type whose leading name part matches
    /// it.
    /// </summary>
    private readonly HashSet<string> reservedNames = new() { ResourceDecoder.GetString(1125839724) };

    protected abstract StringBuilder BuildBody(bool includeHeader);

    protected abstract StringBuilder BuildSuffix();
    
    public SchemaWriter(TagReplacer replacer, List<MethodDefinition> entityItems, List<ColumnDefinition> referenceItems)
    {
        this.replacer = replacer;
        this.EntityItems = entityItems;
        this.ReferenceItems = referenceItems;
    }
    
    public TagReplacer GetContext()
    {
        return this.replacer;
    }
    
    /// <summary>
    /// BuildBody is called before BuildSuffix. The result is the body followed by the suffix, filed
    /// under the replacer's current name with an empty third field.
    /// </summary>
    public PathMapping BuildDeclaration(bool includeHeader)
    {
        StringBuilder builder = this.BuildBody(includeHeader);
        StringBuilder builder2 = this.BuildSuffix();
        StringBuilder builder3 = new StringBuilder();
        builder3.Append(builder);
        builder3.Append(builder2);
        return new PathMapping(this.GetContext().GetCurrentName(), builder3.ToString(), string.Empty);
    }

    protected string GetTypeName(ParameterDescriptor descriptor)
    {
        string text = TypeNames.GetName(descriptor);
        return this.StripArraySuffix(text);
    }

    protected string GetTypeName(Type type)
    {
        string text = TypeNames.GetName(type);
        return this.StripArraySuffix(text);
    }

    protected string StripArraySuffix(string name)
    {
        // Repeats so that stacked suffixes are all removed. Each pass drops the last two
        // characters, so a name ending in the suffix twice loses four.
        while (name.EndsWith(ResourceDecoder.GetString(1125839642)))
        {
            name = name.Substring(0, name.Length - 2);
        }

        return name;
    }

    /// <summary>
    /// Returns one line per distinct type name that TypeNames does not already know, in descriptor
    /// order. The seen set spans all descriptors, so a type reached twice, either directly or as a
    /// pair member, produces a single line.
    /// </summary>
    protected List<string> CollectTypeNames()
    {
        List<string> result = new List<string>();
        HashSet<string> hashSet = new HashSet<string>();
        foreach (ParameterDescriptor descriptor in this.CollectDescriptors())
        {
            if (!descriptor.IsGeneric)
            {
                this.AddTypeName(hashSet, this.GetTypeName(descriptor), descriptor.GetClrType(), result);
                continue;
            }
            // A generic descriptor contributes both of its pair types. The second is unwrapped one
            // level when it is a generic container, so only its first type argument is recorded.
            Type item = descriptor.GetPairTypes()[0];
            Type type = descriptor.GetPairTypes()[1];
            if (GenericTypes.IsGenericContainer(type))
            {
                type = type.GenericTypeArguments[0];
            }

            this.AddTypeName(hashSet, this.GetTypeName(item), item, result);
            this.AddTypeName(hashSet, this.GetTypeName(type), type, result);
        }

        return result;
    }

    private void EnsureNotReserved(string typeName)
    {
        // Compares only the part before the first occurrence of the decoded separator, or the
        // whole name when the separator is absent. A reserved match throws InvalidCastException.
        int num = typeName.IndexOf(ResourceDecoder.GetString(1125817009));
        string key = ((num != -1) ? typeName.Substring(0, num) : typeName);
        if (this.reservedNames.Contains(key))
        {
            throw new InvalidCastException(ResourceDecoder.GetString(1125839617) + key + ResourceDecoder.GetString(1125839669));
        }
    }

    private void AddTypeName(HashSet<string> seen, string name, Type type, List<string> lines)
    {
        if (seen.Contains(name))
        {
            return;
        }

        // The name is marked as seen before the known-type test, so a later repeat of a known name
        // also returns at once.
        seen.Add(name);
        if (!TypeNames.IsKnownType(name))
        {
            this.EnsureNotReserved(type.Name);
            string text = TypeNames.GetNamespace(type);
            string text2 = ResourceDecoder.GetString(1125785999);
            // When the replacer has no entry for this namespace, the open tag and a separator are
            // prefixed before replacements are applied.
            if (!this.GetContext().ContainsReplacementKey(text))
            {
                text2 = text2 + ResourceDecoder.GetString(1125838973) + this.GetContext().GetOpenTag() + ResourceDecoder.GetString(1125823677);
            }

            text = this.GetContext().ApplyReplacements(text);
            text2 = text2 + text + ResourceDecoder.GetString(1125823677) + TypeNames.FormatName(name, false) + ResourceDecoder.GetString(1125785999);
            // The braces are passed as format arguments around the name rather than written into
            // the format string.
            lines.Add(string.Format(ResourceDecoder.GetString(1125838948), new object[] { '{', name, '}', text2 }));
        }
    }

    private List<ParameterDescriptor> CollectDescriptors()
    {
        // Deduplicates by CLR full name, and the first descriptor wins. Reference columns come
        // first, then each method's entries, then the method's format type when it is not null.
        Dictionary<string, ParameterDescriptor> dictionary = new Dictionary<string, ParameterDescriptor>();
        foreach (ColumnDefinition column in this.ReferenceItems)
        {
            if (dictionary.ContainsKey(column.Definition.GetClrType().FullName))
            {
                continue;
            }

            dictionary.Add(column.Definition.GetClrType().FullName, column.Definition);
        }

        foreach (MethodDefinition item in this.EntityItems)
        {
            foreach (ColumnDefinition column in item.entries)
            {
                if (!dictionary.ContainsKey(column.Definition.GetClrType().FullName))
                {
                    dictionary.Add(column.Definition.GetClrType().FullName, column.Definition);
                }
            }

            if (item.format.GetClrType() != null && !dictionary.ContainsKey(item.format.GetClrType().FullName))
            {
                dictionary.Add(item.format.GetClrType().FullName, item.format);
            }
        }

        // The order of Dictionary values is not specified, so callers should not rely on the order
        // of the descriptors returned.
        return dictionary.Values.ToList();
    }
}
