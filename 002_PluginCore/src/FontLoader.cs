using System;
using System.Collections.Generic;
using System.IO;
using SharpFont;

/// <summary>
/// The font engine over FreeType (SharpFont): the ScanEngineBase whose tables are FreeTypeFont,
/// which nothing else creates. A font carried in the drawing is opened from its bytes; a font named
/// by family is looked up among the installed font files (the system font folder, and the usual
/// folders where that is empty), preferring the file of the asked style and simulating italic and
/// bold where only the regular face is installed.
/// </summary>
internal sealed class FontLoader : ScanEngineBase
{
    /// <summary>
    /// FreeTypeFont sets its character size in points and divides every metric by that size in
    /// pixels' units, so the metrics come out per em only at 72 dpi, where a point is a pixel.
    /// </summary>
    private const uint Resolution = 72;

    private static readonly object SyncRoot = new object();

    /// <summary>
    /// Installed font files by lower-case family name, with their style flags; read once.
    /// </summary>
    private static Dictionary<string, List<KeyValuePair<string, StyleFlags>>> installed;

    private readonly Library library = new Library();

    public override IIndexedTable LoadSignature(byte[] data, FontFlags flags)
    {
        if (data == null || data.Length == 0)
        {
            return null;
        }
        try
        {
            return new FreeTypeFont(library, Resolution, data, flags);
        }
        catch (FreeTypeException)
        {
            return null;
        }
    }

    /// <summary>
    /// Null when no installed font has the family name.
    /// </summary>
    public override IIndexedTable CreateSignature(string familyName, bool italic, bool bold)
    {
        List<KeyValuePair<string, StyleFlags>> files;
        if (familyName == null || !GetInstalledFonts().TryGetValue(familyName.ToLowerInvariant(), out files))
        {
            return null;
        }
        StyleFlags wanted = (italic ? StyleFlags.Italic : StyleFlags.None) | (bold ? StyleFlags.Bold : StyleFlags.None);
        KeyValuePair<string, StyleFlags> best = files[0];
        foreach (KeyValuePair<string, StyleFlags> file in files)
        {
            if (file.Value == wanted || (best.Value != wanted && file.Value == StyleFlags.None))
            {
                best = file;
            }
        }
        FontFlags simulated = FontFlags.None;
        if (italic && (best.Value & StyleFlags.Italic) == StyleFlags.None)
        {
            simulated |= FontFlags.Italic;
        }
        if (bold && (best.Value & StyleFlags.Bold) == StyleFlags.None)
        {
            simulated |= FontFlags.Bold;
        }
        return LoadSignature(File.ReadAllBytes(best.Key), simulated);
    }

    public override bool IsAvailable()
    {
        return true;
    }

    private Dictionary<string, List<KeyValuePair<string, StyleFlags>>> GetInstalledFonts()
    {
        lock (SyncRoot)
        {
            if (installed != null)
            {
                return installed;
            }
            installed = new Dictionary<string, List<KeyValuePair<string, StyleFlags>>>();
            List<string> folders = new List<string> { Environment.GetFolderPath(Environment.SpecialFolder.Fonts) };
            folders.AddRange(new[] { "/usr/share/fonts", "/usr/local/share/fonts", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fonts") });
            foreach (string folder in folders)
            {
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                {
                    continue;
                }
                foreach (string path in Directory.GetFiles(folder, "*.*", SearchOption.AllDirectories))
                {
                    string extension = Path.GetExtension(path).ToLowerInvariant();
                    if (extension != ".ttf" && extension != ".otf")
                    {
                        continue;
                    }
                    try
                    {
                        using (Face face = new Face(library, File.ReadAllBytes(path), 0))
                        {
                            string family = face.FamilyName;
                            if (family == null)
                            {
                                continue;
                            }
                            if (!installed.TryGetValue(family.ToLowerInvariant(), out List<KeyValuePair<string, StyleFlags>> files))
                            {
                                installed[family.ToLowerInvariant()] = files = new List<KeyValuePair<string, StyleFlags>>();
                            }
                            files.Add(new KeyValuePair<string, StyleFlags>(path, face.StyleFlags & (StyleFlags.Italic | StyleFlags.Bold)));
                        }
                    }
                    catch (FreeTypeException)
                    {
                    }
                }
            }
            return installed;
        }
    }
}
