// Stand-in for the host's Autodesk.Revit.DB.ExportUtils: the export GUID of an element, the same
// for the same element on every call and distinct between elements.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Autodesk.Revit.DB
{
    public static class ExportUtils
    {
        public static Guid GetExportId(Document document, ElementId id)
        {
            var element = document.GetElement(id);
            var key = element?.UniqueId ?? (document.Title + ":" + id.IntegerValue);
            using (var md5 = MD5.Create())
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(key)));
        }
    }
}
