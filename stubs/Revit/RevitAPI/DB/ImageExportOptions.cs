// Stand-in for the host's Autodesk.Revit.DB.ImageExportOptions and its enums: how Document.ExportImage
// renders a view to an image file.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum ZoomFitType { FitToPage, Zoom }
    public enum FitDirectionType { Horizontal, Vertical }
    public enum ImageFileType { BMP, JPEGLossless, JPEGMedium, JPEGSmart, PNG, TARGA, TIFF }
    public enum ImageResolution { DPI_72, DPI_150, DPI_300, DPI_600 }
    public enum ExportRange { CurrentView, VisibleRegionOfCurrentView, SetOfViews }

    public class ImageExportOptions
    {
        public int PixelSize { get; set; } = 512;
        public string FilePath { get; set; }
        public ZoomFitType ZoomType { get; set; }
        public FitDirectionType FitDirection { get; set; }
        public ImageFileType HLRandWFViewsFileType { get; set; }
        public ImageFileType ShadowViewsFileType { get; set; }
        public ImageResolution ImageResolution { get; set; }
        public ExportRange ExportRange { get; set; }
        internal List<ElementId> viewsAndSheets = new List<ElementId>();
        public void SetViewsAndSheets(IList<ElementId> viewsAndSheets) => this.viewsAndSheets = new List<ElementId>(viewsAndSheets);
        /// <summary>The suffix the host gives an exported view's image file: the view's type and name.</summary>
        public static string GetFileName(Document document, ElementId id) =>
            document.GetElement(id) is View v ? v.ViewType + " - " + v.Name : throw new Autodesk.Revit.Exceptions.ArgumentException("The element is not a view.");
    }
}
