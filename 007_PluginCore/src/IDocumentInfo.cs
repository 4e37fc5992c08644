/*
 * A contract hidden from COM for reading a document's title and optional identifier, refreshing
 * it, and setting its scale.
 */
using System;
using System.Runtime.InteropServices;

[ComVisible(false)]
public interface IDocumentInfo
{
    string GetTitle();
    Nullable<int> GetIdentifier();
    void Refresh();
    void SetScale(double scale);
}
