/*
 * A value type holding six optional strings, with public getters and private setters, so outside
 * code can read a preset but only the constructor fills it. The static constructor builds thirteen
 * named presets once, each from strings produced by StringResolver.Decode. Several presets reuse
 * the same decoded strings in some positions. default(TextPreset) has all six fields null.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public struct TextPreset
{
    private string code;
    private string title;
    private string summary;
    private string group;
    private string note;
    private string footer;

    /// <summary>
    /// Set once by the static constructor below, which the runtime runs before the first use of any
    /// of these fields. If a Decode call throws there, every later access fails with
    /// TypeInitializationException.
    /// </summary>
    internal static readonly TextPreset Standard;
    internal static readonly TextPreset Compact;
    internal static readonly TextPreset Wide;
    internal static readonly TextPreset Narrow;
    internal static readonly TextPreset Dense;
    internal static readonly TextPreset Light;
    internal static readonly TextPreset Heavy;
    internal static readonly TextPreset Bold;
    internal static readonly TextPreset Plain;
    internal static readonly TextPreset Detailed;
    internal static readonly TextPreset Sparse;
    internal static readonly TextPreset Extended;
    internal static readonly TextPreset Bare;

    /// <summary>
    /// The this() call zero-initialises all six fields first, which a struct constructor needs
    /// before it may call instance methods such as the setters.
    /// </summary>
    public TextPreset(string code, string title, string summary, string group, string note, string footer)
        : this()
    {
        SetCode(code);
        SetTitle(title);
        SetSummary(summary);
        SetGroup(group);
        SetNote(note);
        SetFooter(footer);
    }

    static TextPreset()
    {
        // Standard and Plain share title, summary, group and footer and differ in code and note;
        // Standard and Extended share only code and note.
        Standard = new TextPreset(StringResolver.Decode(344118265), StringResolver.Decode(344117775), StringResolver.Decode(344117883),
            StringResolver.Decode(344117917), StringResolver.Decode(344117975), StringResolver.Decode(344117526));
        Compact = new TextPreset(StringResolver.Decode(344117567), StringResolver.Decode(344117618), StringResolver.Decode(344117667),
            StringResolver.Decode(344117706), StringResolver.Decode(344117249), StringResolver.Decode(344117315));
        Wide = new TextPreset(StringResolver.Decode(344117353), StringResolver.Decode(344117413), StringResolver.Decode(344121119),
            StringResolver.Decode(344121135), StringResolver.Decode(344121198), StringResolver.Decode(344121307));
        // Narrow uses one decoded string for both summary and footer, and Dense uses one for both
        // title and group. The two presets match in code, summary, note and footer.
        Narrow = new TextPreset(StringResolver.Decode(344121322), StringResolver.Decode(344120892), StringResolver.Decode(344120929),
            StringResolver.Decode(344120988), StringResolver.Decode(344121006), StringResolver.Decode(344120929));
        Dense = new TextPreset(StringResolver.Decode(344121322), StringResolver.Decode(344121071), StringResolver.Decode(344120929),
            StringResolver.Decode(344121071), StringResolver.Decode(344121006), StringResolver.Decode(344120929));
        // Light and Heavy share title, summary, group and footer; Heavy takes its code and note
        // from the same strings as Narrow.
        Light = new TextPreset(StringResolver.Decode(344120690), StringResolver.Decode(344121071), StringResolver.Decode(344120724),
            StringResolver.Decode(344120789), StringResolver.Decode(344120325), StringResolver.Decode(344120406));
        Heavy = new TextPreset(StringResolver.Decode(344121322), StringResolver.Decode(344121071), StringResolver.Decode(344120724),
            StringResolver.Decode(344120789), StringResolver.Decode(344121006), StringResolver.Decode(344120406));
        Bold = new TextPreset(StringResolver.Decode(344120470), StringResolver.Decode(344120531), StringResolver.Decode(344120114),
            StringResolver.Decode(344120789), StringResolver.Decode(344120143), StringResolver.Decode(344120204));
        Plain = new TextPreset(StringResolver.Decode(344120264), StringResolver.Decode(344117775), StringResolver.Decode(344117883),
            StringResolver.Decode(344117917), StringResolver.Decode(344119833), StringResolver.Decode(344117526));
        Detailed = new TextPreset(StringResolver.Decode(344119899), StringResolver.Decode(344117413), StringResolver.Decode(344121119),
            StringResolver.Decode(344119954), StringResolver.Decode(344120018), StringResolver.Decode(344121307));
        // Sparse and Bare set only code and note, so their other getters return null. Sparse's
        // code and note match Plain's.
        Sparse = new TextPreset(StringResolver.Decode(344120264), null, null,
            null, StringResolver.Decode(344119833), null);
        Extended = new TextPreset(StringResolver.Decode(344118265), StringResolver.Decode(344119578), StringResolver.Decode(344119679),
            StringResolver.Decode(344119738), StringResolver.Decode(344117975), StringResolver.Decode(344119780));
        Bare = new TextPreset(StringResolver.Decode(344119334), null, null,
            null, StringResolver.Decode(344119403), null);
    }

    public string GetCode()
    {
        return code;
    }

    private void SetCode(string value)
    {
        code = value;
    }

    public string GetTitle()
    {
        return title;
    }

    private void SetTitle(string value)
    {
        title = value;
    }

    public string GetSummary()
    {
        return summary;
    }

    private void SetSummary(string value)
    {
        summary = value;
    }

    public string GetGroup()
    {
        return group;
    }

    private void SetGroup(string value)
    {
        group = value;
    }

    public string GetNote()
    {
        return note;
    }

    private void SetNote(string value)
    {
        note = value;
    }

    public string GetFooter()
    {
        return footer;
    }

    private void SetFooter(string value)
    {
        footer = value;
    }
}
