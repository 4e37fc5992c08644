/*
 * A closed set of four named output styles: the constructor is private, so only the static
 * instances exist and they can be compared by reference.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class OutputStyle
{
    private string name;

    private OutputStyle(string name)
    {
        this.Name = name;
    }

    public static readonly OutputStyle Standard = new OutputStyle(ResourceStrings.hws(445973561));
    public static readonly OutputStyle Compact = new OutputStyle(ResourceStrings.hws(446035287));
    public static readonly OutputStyle Detailed = new OutputStyle(ResourceStrings.hws(446035302));
    public static readonly OutputStyle Extended = new OutputStyle(ResourceStrings.hws(446035306));

    public string Name
    {
        get
        {
            return this.name;
        }

        private set
        {
            this.name = value;
        }
    }

    public override string ToString()
    {
        // The name is lowercased with the current culture, so this text can differ from Name in
        // case.
        return this.Name.ToLower();
    }
}
