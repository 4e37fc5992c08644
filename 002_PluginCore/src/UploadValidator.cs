/*
 * Validates an upload session. Two checks read flags straight from the session. The third compares
 * the drawings this upload would add against the site's drawing quota, logging a message and
 * failing when it cannot pass.
 */
using System.Linq;
using PluginCore.Shared.Models;
using PluginCore.Upload.RPC.Models;

sealed class UploadValidator : ReportingValidator<UploadSession>
{
    private bool HasSurroundings(UploadSession session)
    {
        return session.GetHasSurroundings();
    }

    private bool HasModel(UploadSession session)
    {
        return session.GetHasModel();
    }

    private bool IsWithinDrawingLimit(UploadSession session)
    {
        // Missing site restrictions are logged and treated as a failure rather than as no limit.
        if (session.GetSiteRestrictions() == null)
        {
            ErrorLogger.GetInstance().Log(StringResolver.Decode(344144341), null, false, true);
            return false;
        }
        // A MaxDrawings of zero or below skips the quota check entirely.
        if (session.GetSiteRestrictions().MaxDrawings > 0)
        {
            // Only files whose ExternalID is absent from the shared files count as new. For
            // example, used 8, new 3 and max 10 gives 11 > 10 and fails, while new 2 reaches
            // exactly 10 and passes.
            int newDrawings = session.DrawingPackage.Files.Count((PluginWeb_File file) => !session.DrawingPackage.GetSharedFiles().ContainsKey(file.ExternalID));
            int usedDrawings = session.GetSiteRestrictions().UsedDrawings;
            if (usedDrawings + newDrawings > session.GetSiteRestrictions().MaxDrawings)
            {
                ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344143905), newDrawings, usedDrawings, session.GetSiteRestrictions().MaxDrawings), null, false, true);
                return false;
            }
        }

        return true;
    }
}
