// Part of the Revit stand-in: the DWG, DWF and DWFX export options and their enums (the members the
// add-in sets). Document.Export takes them; the stand-in draws nothing (see Document.Export).
namespace Autodesk.Revit.DB
{
    public enum ExportColorMode { IndexColors = 0, TrueColor = 1, TrueColorPerView = 2 }
    public enum ACADVersion { Default = 0, R2000, R2004, R2007, R2010, R2013, R2018 }
    public enum LineScaling { ViewScale = 0, ModelSpace = 1, PaperSpace = 2 }
    public enum ExportUnit { Default = 0, Inch, Foot, Millimeter, Centimeter, Meter }
    public enum DWFImageFormat { Lossless = 0, Lossy = 1 }
    public enum ExportPaperFormat { Default = 0, ISO_A0, ISO_A1, ISO_A2, ISO_A3, ISO_A4 }

    public class DWGExportOptions
    {
        public ExportColorMode Colors { get; set; }
        public bool ExportingAreas { get; set; }
        public ACADVersion FileVersion { get; set; }
        public LineScaling LineScaling { get; set; }
        public bool MergedViews { get; set; }
        public bool SharedCoords { get; set; }
        public ExportUnit TargetUnit { get; set; }
    }

    public class DWFExportOptions
    {
        public bool CropBoxVisible { get; set; } = true;
        public bool ExportingAreas { get; set; }
        public bool ExportObjectData { get; set; } = true;
        public DWFImageFormat ImageFormat { get; set; }
        public bool StopOnError { get; set; } = true;
        public bool PortraitLayout { get; set; }
        public ExportPaperFormat PaperFormat { get; set; }
    }

    public class DWFXExportOptions : DWFExportOptions
    {
    }
}
