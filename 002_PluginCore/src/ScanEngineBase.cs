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
    public void ScanEntries(List<KeyValuePair<Glyph, int>> amds, Dictionary<string, FileAttachment> byteImages, DrawingLoader.filetypes filetype, bool success)
    {
        this.ScanDocuments(amds, byteImages, filetype, out string exceptionMessages);
    }

    /// <summary>
    /// First pass gathers byte data only for visible, unlocked glyphs with non-empty data; the
    /// second pass resolves every glyph with a non-empty label, hidden ones included.
    /// </summary>
    public void ScanDocuments(List<KeyValuePair<Glyph, int>> amds, Dictionary<string, FileAttachment> byteImages, DrawingLoader.filetypes filetype, out string exceptionMessages)
    {
        exceptionMessages = string.Empty;

        Dictionary<string, byte[]> bytes = new Dictionary<string, byte[]>();

        foreach (KeyValuePair<Glyph, int> kvp in amds)
        {
            Glyph amd = kvp.Key;

            if (amd.IsHidden)
            {
                continue;
            }

            if (!amd.IsLocked && byteImages.TryGetValue(amd.Note, out FileAttachment ndb))
            {
                if (ndb.Data != null && ndb.Data.Length > 0)
                {
                    bytes[amd.Note] = ndb.Data;
                }
            }
        }

        foreach (KeyValuePair<Glyph, int> kvp in amds)
        {
            Glyph amd = kvp.Key;

            // A null label passes this check and reaches BuildStyleKey.
            if (amd.Label == string.Empty)
            {
                continue;
            }

            string dsk = GlyphBatcher.BuildStyleKey(amd);

            string underlay = amd.Note ?? string.Empty;

            if (filetype == DrawingLoader.filetypes.pdf)
            {
                // For PDF a 7-character prefix is stripped so the lookup key matches the
                // byteImages entry; the length check keeps Substring from throwing on shorter
                // notes.
                underlay = underlay.Length >= 7 && underlay.Substring(0, 7) == StringResolver.Decode(344108272) ? underlay.Substring(7) : underlay;
            }

            if (byteImages.TryGetValue(underlay, out FileAttachment ndb) == false)
            {
                SetViewpointOnly(amd);
                continue;
            }

            // On failure the first non-empty message is kept, and later ones do not overwrite it.
            if (!this.GetJpgImage(dsk, underlay, bytes, ndb, amd, out string exceptionMessage, filetype))
            {
                exceptionMessages = exceptionMessages == string.Empty ? exceptionMessage : exceptionMessages;
                if (filetype == DrawingLoader.filetypes.pdf)
                {
                    // The prefix is added back to the note before the style key is rebuilt, so the
                    // fallback is cached under a key that differs from the byte-image key.
                    amd.Note = StringResolver.Decode(344108272) + underlay;
                    dsk = GlyphBatcher.BuildStyleKey(amd);
                    underlay = this.DetermineUnderlay(underlay);
                }
                // When both the byte image and the fallback fail, the glyph is reduced to a
                // label-only entry.
                if (!this.GetPdfPaths(dsk, underlay, amd, out string message, filetype))
                {
                    exceptionMessages = exceptionMessages == string.Empty ? message : exceptionMessages;
                    SetViewpointOnly(amd);
                }
            }
        }
    }

    /// <summary>
    /// A cached null in LoadedSignatures means an earlier load failed; it returns false without
    /// retrying, so only the fallback path runs for that key.
    /// </summary>
    private bool GetJpgImage(string key, string underlay, Dictionary<string, byte[]> byteImages, FileAttachment ncdb, Glyph amd, out string exceptionMessage, DrawingLoader.filetypes filetype)
    {
        exceptionMessage = string.Empty;

        if (LoadedSignatures.TryGetValue(key, out IIndexedTable njp))
        {
            if (njp != null && njp.TryResolve(amd, out exceptionMessage))
            {
                // An existing ResultCache entry and its alert flag are never replaced on a cache
                // hit.
                if (!ResultCache.ContainsKey(key))
                {
                    ResultCache[key] = njp;
                    ResultIsAlert[key] = amd.IsGrouped;
                }
                return true;
            }
        }
        else
        {
            FontFlags gnr = FontFlags.None;

            // Locked and hidden flags apply only when this attachment's bytes equal the first-pass
            // bytes for the same underlay; since the first pass skips locked glyphs, that match
            // comes only from another glyph sharing the underlay.
            if (byteImages.TryGetValue(underlay, out byte[] bFound) && ncdb.Data.SequenceEqual(bFound))
            {
                if (amd.IsLocked)
                {
                    gnr = gnr | FontFlags.Locked;
                }
                if (amd.IsHidden)
                {
                    gnr = gnr | FontFlags.Hidden;
                }
            }

            // PDF always carries the glyph's own lock and hidden state when the byte match set
            // none.
            if (filetype == DrawingLoader.filetypes.pdf && gnr == FontFlags.None)
            {
                if (amd.IsLocked)
                {
                    gnr = gnr | FontFlags.Locked;
                }
                if (amd.IsHidden)
                {
                    gnr = gnr | FontFlags.Hidden;
                }
            }
            if (AddJpgImage(amd, key, ncdb.Data, gnr, out exceptionMessage))
            {
                if (gnr != FontFlags.None)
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
    private bool AddJpgImage(Glyph amd, string key, byte[] byteImages, FontFlags zk, out string exceptionMessage)
    {
        exceptionMessage = string.Empty;

        try
        {
            IIndexedTable njp = LoadSignature(byteImages, zk);
            if (njp != null)
            {
                LoadedSignatures[key] = njp;

                if (njp.TryResolve(amd, out exceptionMessage))
                {
                    ResultCache[key] = njp;

                    ResultIsAlert[key] = amd.IsGrouped;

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

    private bool GetPdfPaths(string key, string underlay, Glyph amd, out string exceptionMessage, DrawingLoader.filetypes filetype)
    {
        exceptionMessage = string.Empty;

        if (FallbackSignatures.TryGetValue(key, out IIndexedTable npn))
        {
            // A fallback result is never marked as an alert, so IsGrouped is cleared before
            // resolving.
            amd.IsGrouped = false;
            if (npn != null && npn.TryResolve(amd, out exceptionMessage))
            {
                if (!ResultCache.ContainsKey(key))
                {
                    ResultCache[key] = npn;
                    ResultIsAlert[key] = false;
                }
                return true;
            }
        }
        else
        {
            if (AddPngImage(amd, key, underlay, amd.IsLocked, amd.IsHidden))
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
    private bool AddPngImage(Glyph amd, string key, string path, bool isLocked, bool isHidden)
    {
        IIndexedTable njp;
        try
        {
            amd.IsGrouped = false;
            if ((njp = this.CreateSignature(path, isLocked, isHidden)) != null)
            {
                this.FallbackSignatures[key] = njp;
                if (njp.TryResolve(amd, out string s))
                {
                    ResultCache[key] = njp;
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
    private void SetViewpointOnly(Glyph amd)
    {
        amd.Note = StringResolver.Decode(344106016);

        string key = GlyphBatcher.BuildStyleKey(amd);

        int i;

        // The key is built before the label is cleaned and depends on the new note.
        for (i = amd.Label.Length - 1; i > -1; i--)
        {
            if (char.IsControl(amd.Label[i]))
            {
                char c = amd.Label[i];
                if (!c.Equals('\n'))
                {
                    amd.Label = amd.Label.Remove(i, 1);
                }
            }
        }

        // A label left empty gets no table.
        if (amd.Label.Length <= 0)
        {
            return;
        }

        if (FallbackSignatures.TryGetValue(key, out IIndexedTable npn) == false)
        {
            npn = this.CreateSignature(StringResolver.Decode(344106016), amd.IsLocked, amd.IsHidden);

            this.ResultCache[key] = npn;

            this.FallbackSignatures[key] = npn;

            this.ResultIsAlert[key] = false;
        }
    }
}

#endregion CLASSES
