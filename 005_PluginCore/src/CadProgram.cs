/*
 * Defines a fixed set of four named program values; the private constructor stops any others being
 * created, and ToString returns the name lowercased.
 */
using System;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class CadProgram
{
    private CadProgram(string name)
    {
        Name = name;
    }

    public static readonly CadProgram Primary = new CadProgram("rest");
    public static readonly CadProgram Secondary = new CadProgram("hoops");
    public static readonly CadProgram Tertiary = new CadProgram("serialization");
    public static readonly CadProgram Quaternary = new CadProgram("fileload");

    public string Name { get; private set; }

    public override string ToString()
    {
        return Name.ToLower();
    }
}
