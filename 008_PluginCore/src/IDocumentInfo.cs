/*
 * Contract, hidden from COM, that reads a document's name and optional parent id, validates it,
 * and sets a tolerance.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public interface IDocumentInfo
{
    string GetName();
    int? GetParentId();
    void Validate();
    void SetTolerance(double tolerance);
}
