/*
 * Groups four strings into one value type with public, writable fields that a constructor fills in
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;

public struct TextQuad
{
    public string FirstText;
    public string SecondText;
    public string ThirdText;
    public string FourthText;
    /// <summary>
    /// Each argument goes to the field of the same position, with no checks; default(TextQuad)
    /// instead leaves all four fields null.
    /// </summary>
    public TextQuad(string first, string second, string third, string fourth)
    {
        FirstText = first;
        SecondText = second;
        ThirdText = third;
        FourthText = fourth;
    }
}
