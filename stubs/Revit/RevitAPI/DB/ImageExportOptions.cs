// Stand-in for the host's Autodesk.Revit.DB.ImageExportOptions and its enums: how Document.ExportImage
// renders a view to an image file.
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
    }
}
