using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

#region CLASSES

/// <summary>
/// Base for engines that turn underlay data into tables per style key, trying the byte image first
/// and a path-created fallback second; loaded and fallback tables are cached per key, and a null
/// entry records a failed load so it is not retried.
/// </summary>
public abstract class ScanEngineBase
{
    #region PROPERTIES

    public Dictionary<string, IIndexedTable> ResultCache = new Dictionary<string, IIndexedTable>();

    public Dictionary<string, bool> ResultIsAlert = new Dictionary<string, bool>();

    protected Dictionary<string, IIndexedTable> LoadedSignatures = new Dictionary<string, IIndexedTable>();

    public Dictionary<string, IIndexedTable> FallbackSignatures = new Dictionary<string, IIndexedTable>();

    public HashSet<string> FlaggedNames = new HashSet<string>();

    #endregion PROPERTIES

    public abstract IIndexedTable LoadSignature(byte[] data, FontFlags flags);

    public abstract IIndexedTable CreateSignature(string path, bool isLocked, bool isHidden);

    public abstract bool IsAvailable();

    public void ScanDocument(DrawingLoader.Page obj, Dictionary<string, FileAttachment> byteImages, DrawingLoader.filetypes filetype, out string exceptionMessages)
    {
        exceptionMessages = string.Empty;
        ScanDocuments(obj.LabelIndices, byteImages, filetype, out exceptionMessages);
    }

    public void ScanDocuments(List<DrawingLoader.Page> revitObjects, Dictionary<string, FileAttachment> byteImages, DrawingLoader.filetypes filetype, out string exceptionMessages)
    {
        exceptionMessages = string.Empty;
        foreach (DrawingLoader.Page revitObject in revitObjects)
        {
            // Each page overwrites exceptionMessages, so only the last page's message reaches the
            // caller.
            this.ScanDocuments(revitObject.LabelIndices, byteImages, filetype, out exceptionMessages);
        }
    }

    /// <summary>
    /// The success flag and the resulting messages are both ignored here.
    /// </summary>
    public void ScanEntries(List<KeyValuePair<Glyph, int>> glyphs, Dictionary<string, FileAttachment> byteImages, DrawingLoader.filetypes filetype, bool success)
    {
        this.ScanDocuments(glyphs, byteImages, filetype, out string exceptionMessages);
    }

    /// <summary>
    /// First pass gathers byte data only for visible, unlocked glyphs with non-empty data; the
    /// second pass resolves every glyph with a non-empty label, hidden ones included.
    /// </summary>
    public void ScanDocuments(List<KeyValuePair<Glyph, int>> glyphs, Dictionary<string, FileAttachment> byteImages, DrawingLoader.filetypes filetype, out string exceptionMessages)
    {
        exceptionMessages = string.Empty;

        Dictionary<string, byte[]> bytes = new Dictionary<string, byte[]>();

        foreach (KeyValuePair<Glyph, int> kvp in glyphs)
        {
            Glyph glyph = kvp.Key;

            if (glyph.IsHidden)
            {
                continue;
            }

            if (!glyph.IsLocked && byteImages.TryGetValue(glyph.Note, out FileAttachment attachment))
            {
                if (attachment.Data != null && attachment.Data.Length > 0)
                {
                    bytes[glyph.Note] = attachment.Data;
                }
            }
        }

        foreach (KeyValuePair<Glyph, int> kvp in glyphs)
        {
            Glyph glyph = kvp.Key;

            // A null label passes this check and reaches BuildStyleKey.
            if (glyph.Label == string.Empty)
            {
                continue;
            }

            string styleKey = GlyphBatcher.BuildStyleKey(glyph);

            string underlay = glyph.Note ?? string.Empty;

            if (filetype == DrawingLoader.filetypes.pdf)
            {
                // For PDF a 7-character prefix is stripped so the lookup key matches the
                // byteImages entry; the length check keeps Substring from throwing on shorter
                // notes.
                underlay = underlay.Length >= 7 && underlay.Substring(0, 7) == StringResolver.Decode(344108272) ? underlay.Substring(7) : underlay;
            }

            if (byteImages.TryGetValue(underlay, out FileAttachment attachment) == false)
            {
                SetViewpointOnly(glyph);
                continue;
            }

            // On failure the first non-empty message is kept, and later ones do not overwrite it.
            if (!this.GetJpgImage(styleKey, underlay, bytes, attachment, glyph, out string exceptionMessage, filetype))
            {
                exceptionMessages = exceptionMessages == string.Empty ? exceptionMessage : exceptionMessages;
                if (filetype == DrawingLoader.filetypes.pdf)
                {
                    // The prefix is added back to the note before the style key is rebuilt, so the
                    // fallback is cached under a key that differs from the byte-image key.
                    glyph.Note = StringResolver.Decode(344108272) + underlay;
                    styleKey = GlyphBatcher.BuildStyleKey(glyph);
                    underlay = this.DetermineUnderlay(underlay);
                }
                // When both the byte image and the fallback fail, the glyph is reduced to a
                // label-only entry.
                if (!this.GetPdfPaths(styleKey, underlay, glyph, out string message, filetype))
                {
                    exceptionMessages = exceptionMessages == string.Empty ? message : exceptionMessages;
                    SetViewpointOnly(glyph);
                }
            }
        }
    }

    /// <summary>
    /// A cached null in LoadedSignatures means an earlier load failed; it returns false without
    /// retrying, so only the fallback path runs for that key.
    /// </summary>
    private bool GetJpgImage(string key, string underlay, Dictionary<string, byte[]> byteImages, FileAttachment attachment, Glyph glyph, out string exceptionMessage, DrawingLoader.filetypes filetype)
    {
        exceptionMessage = string.Empty;

        if (LoadedSignatures.TryGetValue(key, out IIndexedTable table))
        {
            if (table != null && table.TryResolve(glyph, out exceptionMessage))
            {
                // An existing ResultCache entry and its alert flag are never replaced on a cache
                // hit.
                if (!ResultCache.ContainsKey(key))
                {
                    ResultCache[key] = table;
                    ResultIsAlert[key] = glyph.IsGrouped;
                }
                return true;
            }
        }
        else
        {
            FontFlags flags = FontFlags.None;

            // Locked and hidden flags apply only when this attachment's bytes equal the first-pass
            // bytes for the same underlay; since the first pass skips locked glyphs, that match
            // comes only from another glyph sharing the underlay.
            if (byteImages.TryGetValue(underlay, out byte[] bFound) && attachment.Data.SequenceEqual(bFound))
            {
                if (glyph.IsLocked)
                {
                    flags = flags | FontFlags.Locked;
                }
                if (glyph.IsHidden)
                {
                    flags = flags | FontFlags.Hidden;
                }
            }

            // PDF always carries the glyph's own lock and hidden state when the byte match set
            // none.
            if (filetype == DrawingLoader.filetypes.pdf && flags == FontFlags.None)
            {
                if (glyph.IsLocked)
                {
                    flags = flags | FontFlags.Locked;
                }
                if (glyph.IsHidden)
                {
                    flags = flags | FontFlags.Hidden;
                }
            }
            if (AddJpgImage(glyph, key, attachment.Data, flags, out exceptionMessage))
            {
                if (flags != FontFlags.None)
                {
                    FlaggedNames.Add(key);
                }
                return true;
            }

            // PDF failures are not cached, so a later glyph with the same key tries the load
            // again.
            if (filetype != DrawingLoader.filetypes.pdf)
            {
                LoadedSignatures[key] = null;
            }
        }

        return false;
    }

    /// <summary>
    /// The table is stored in LoadedSignatures even if TryResolve fails, so later hits for this key
    /// reuse it and skip LoadSignature. Exceptions are logged and rethrown, which aborts the whole
    /// scan.
    /// </summary>
    private bool AddJpgImage(Glyph glyph, string key, byte[] byteImages, FontFlags flags, out string exceptionMessage)
    {
        exceptionMessage = string.Empty;

        try
        {
            IIndexedTable table = LoadSignature(byteImages, flags);
            if (table != null)
            {
                LoadedSignatures[key] = table;

                if (table.TryResolve(glyph, out exceptionMessage))
                {
                    ResultCache[key] = table;

                    ResultIsAlert[key] = glyph.IsGrouped;

                    return true;
                }
            }
        }
        catch (Exception ex)
        {
            exceptionMessage = ex.Message;
            ModelLoader.noopCallback.Invoke(StringResolver.Decode(344108258) + ex.ToString());
            throw;
        }
        return false;
    }

    private bool GetPdfPaths(string key, string underlay, Glyph glyph, out string exceptionMessage, DrawingLoader.filetypes filetype)
    {
        exceptionMessage = string.Empty;

        if (FallbackSignatures.TryGetValue(key, out IIndexedTable table))
        {
            // A fallback result is never marked as an alert, so IsGrouped is cleared before
            // resolving.
            glyph.IsGrouped = false;
            if (table != null && table.TryResolve(glyph, out exceptionMessage))
            {
                if (!ResultCache.ContainsKey(key))
                {
                    ResultCache[key] = table;
                    ResultIsAlert[key] = false;
                }
                return true;
            }
        }
        else
        {
            if (AddPngImage(glyph, key, underlay, glyph.IsLocked, glyph.IsHidden))
            {
                return true;
            }
            if (filetype != DrawingLoader.filetypes.pdf)
            {
                FallbackSignatures[key] = null;
            }
        }
        return false;
    }

    /// <summary>
    /// Tables created here are cached before TryResolve; "throw ex" resets the stack trace of the
    /// rethrown exception.
    /// </summary>
    private bool AddPngImage(Glyph glyph, string key, string path, bool isLocked, bool isHidden)
    {
        IIndexedTable table;
        try
        {
            glyph.IsGrouped = false;
            if ((table = this.CreateSignature(path, isLocked, isHidden)) != null)
            {
                this.FallbackSignatures[key] = table;
                if (table.TryResolve(glyph, out string s))
                {
                    ResultCache[key] = table;
                    ResultIsAlert[key] = false;
                    return true;
                }
            }
        }
        catch (Exception ex)
        {
            ModelLoader.noopCallback.Invoke(StringResolver.Decode(344107782) + ex.ToString());
            throw ex;
        }
        return false;
    }

    /// <summary>
    /// Cuts the text at the first two markers, keeps only what follows the last-matched third
    /// marker, then maps a few exact names to fixed values.
    /// </summary>
    private string DetermineUnderlay(string underlay)
    {
        int i = underlay.IndexOf(StringResolver.Decode(344075404));
        if (i >= 0)
        {
            underlay = underlay.Substring(0, i);
        }
        i = underlay.IndexOf(StringResolver.Decode(344077214));
        if (i >= 0)
        {
            underlay = underlay.Substring(0, i);
        }
        i = underlay.IndexOf(StringResolver.Decode(344105407));
        if (i >= 0)
        {
            underlay = underlay.Substring(i + 1, underlay.Length - i - 1);
        }
        if (underlay == StringResolver.Decode(344107812))
        {
            underlay = StringResolver.Decode(344107932);
        }
        else if (underlay == StringResolver.Decode(344107868))
        {
            underlay = StringResolver.Decode(344107958);
        }
        else if (underlay == StringResolver.Decode(344107890))
        {
            underlay = StringResolver.Decode(344107947);
        }
        else if (underlay == StringResolver.Decode(344107878))
        {
            underlay = StringResolver.Decode(344106016);
        }
        else if (underlay == StringResolver.Decode(344107920))
        {
            underlay = StringResolver.Decode(344106016);
        }
        return underlay;
    }

    /// <summary>
    /// Replaces the note with a fixed value and removes every control character except '\n' from
    /// the label, walking backwards so removals do not shift indices still to be checked.
    /// </summary>
    private void SetViewpointOnly(Glyph glyph)
    {
        glyph.Note = StringResolver.Decode(344106016);

        string key = GlyphBatcher.BuildStyleKey(glyph);

        int i;

        // The key is built before the label is cleaned and depends on the new note.
        for (i = glyph.Label.Length - 1; i > -1; i--)
        {
            if (char.IsControl(glyph.Label[i]))
            {
                char c = glyph.Label[i];
                if (!c.Equals('\n'))
                {
                    glyph.Label = glyph.Label.Remove(i, 1);
                }
            }
        }

        // A label left empty gets no table.
        if (glyph.Label.Length <= 0)
        {
            return;
        }

        if (FallbackSignatures.TryGetValue(key, out IIndexedTable table) == false)
        {
            table = this.CreateSignature(StringResolver.Decode(344106016), glyph.IsLocked, glyph.IsHidden);

            this.ResultCache[key] = table;

            this.FallbackSignatures[key] = table;

            this.ResultIsAlert[key] = false;
        }
    }
}

#endregion CLASSES
