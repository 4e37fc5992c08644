/*
 * Writes font bytes into a new temporary directory under a root path for each call and wraps them,
 * or installed system fonts, as GlyphFace objects. Each directory is recorded when created, so the
 * finalizer can dispose the faces cached in beo and then remove the files and directories.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;

public sealed class TempFileResourceProvider : k
{
    protected string rootPath;

    protected List<string> tempDirectories = new List<string>();

    public TempFileResourceProvider(string text)
    {
        rootPath = text;
    }

    ~TempFileResourceProvider()
    {
        // Keys are copied with ToList because the loop writes back into beo while iterating.
        foreach (string item in beo.Keys.ToList())
        {
            GlyphFace glyphFace = (GlyphFace)beo[item];
            if (glyphFace != null)
            {
                glyphFace.Dispose();
            }

            beo[item] = null;
        }

        foreach (string current in tempDirectories)
        {
            string[] files;
            try
            {
                files = Directory.GetFiles(current);
            }
            catch (Exception)
            {
                continue;
            }
            foreach (string path in files)
            {
                try
                {
                    File.Delete(path);
                    // The directory delete runs after each file and only succeeds once the last
                    // file is gone. Errors are swallowed, and a directory with no files is left in
                    // place.
                    Directory.Delete(current);
                }
                catch (Exception)
                {
                }
            }
        }
    }

    public override IGeometryService CreateFromBytes(byte[] imageData, FontStyleSimulation styleSimulation)
    {
        string key;

        if (imageData != null && imageData.Length != 0)
        {
            try
            {
                string text = Path.Combine(rootPath, Guid.NewGuid().ToString());
                key = text;
                // The path is recorded before anything is written, so a failure part-way still
                // leaves it for finalizer cleanup.
                tempDirectories.Add(key);
                Directory.CreateDirectory(key);
                string text2 = Path.Combine(key, ResourceDecoder.GetString(1125822557));
                string path = text2;
                byte[] bytes = imageData;
                File.WriteAllBytes(path, bytes);
                File.SetAttributes(text2, FileAttributes.Normal);
                GlyphFace glyphFace = new GlyphFace(new Uri(text2), styleSimulation);
                // Faces that cannot be embedded fall through to null, but their file stays on disk
                // until finalization.
                if (glyphFace.CanEmbed())
                {
                    return glyphFace;
                }
            }
            catch
            {
            }
        }

        return null;
    }

    public override IGeometryService GetTypeface(string name, bool italic, bool bold)
    {
        FontFamily fontFamily = new FontFamily(name);
        FontStyle fontStyle = italic ? FontStyles.Italic : FontStyles.Normal;
        FontWeight fontWeight = bold ? FontWeights.Bold : FontWeights.Normal;
        Typeface typeface = new Typeface(fontFamily, fontStyle, fontWeight, FontStretches.Normal);
        Typeface typeface2 = typeface;
        try
        {
            // Returns null when the family has no glyph typeface for this style or the lookup
            // throws.
            if (typeface2.TryGetGlyphTypeface(out var glyphTypeface))
            {
                return new GlyphFace(glyphTypeface);
            }
        }
        catch (Exception)
        {
        }

        return null;
    }

    public override bool IsAvailable()
    {
        return true;
    }
}
