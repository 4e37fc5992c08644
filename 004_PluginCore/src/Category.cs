/*
 * Four fixed categories, each named from the resource table; the private constructor allows no
 * other instances, so they can be compared by reference.
 */
using System;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class Category
{
    private string _Name;

    private Category(string name)
    {
        this.Name = name;
    }

    public static readonly Category Primary = new Category(ResourceStrings.GetString(1302368413));
    public static readonly Category Secondary = new Category(ResourceStrings.GetString(1302356467));
    public static readonly Category Tertiary = new Category(ResourceStrings.GetString(1302356418));
    public static readonly Category Quaternary = new Category(ResourceStrings.GetString(1302356430));

    public string Name
    {
        get { return this._Name; }
        private set { this._Name = value; }
    }

    public override string ToString()
    {
        // The text form is the name lowercased under the current culture.
        return Name.ToLower();
    }
}
