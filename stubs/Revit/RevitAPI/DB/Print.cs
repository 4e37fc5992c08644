// Stand-in for the host's print API: PrintManager, PrintSetup, print settings and their parameters.
// The current setting starts as the in-session one; SaveAs stores a named PrintSetting element
// with a copy of the current parameters.
using System;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum PaperPlacementType { Center, LowerLeft, Margins }
    public enum ZoomType { FitToPage, Zoom }
    public enum HiddenLineViewsType { VectorProcessing, RasterProcessing }
    public enum ColorDepthType { BlackLine, GrayScale, Color }
    public enum RasterQualityType { Low, Medium, High, Presentation }
    public enum MarginType { NoMargin, PrinterLimit, UserDefined }

    public class PrintParameters
    {
        public PaperPlacementType PaperPlacement { get; set; } = PaperPlacementType.LowerLeft;
        public ZoomType ZoomType { get; set; } = ZoomType.FitToPage;
        public int Zoom { get; set; } = 100;
        public HiddenLineViewsType HiddenLineViews { get; set; }
        public ColorDepthType ColorDepth { get; set; } = ColorDepthType.Color;
        public RasterQualityType RasterQuality { get; set; } = RasterQualityType.High;
        public MarginType MarginType { get; set; } = MarginType.NoMargin;
        public PaperSize PaperSize { get; set; }
        internal PrintParameters Copy() => (PrintParameters)MemberwiseClone();
    }

    public class PaperSize
    {
        internal PaperSize(string name) { Name = name; }
        public string Name { get; }
    }

    public interface IPrintSetting
    {
        PrintParameters PrintParameters { get; }
    }

    public class PrintSetting : Element, IPrintSetting
    {
        public PrintParameters PrintParameters { get; internal set; } = new PrintParameters();
    }

    public class InSessionPrintSetting : IPrintSetting
    {
        public PrintParameters PrintParameters { get; } = new PrintParameters();
        public string Name => "<In-Session>";
    }

    public class PrintSetup
    {
        readonly Document document;
        internal PrintSetup(Document document) { this.document = document; CurrentPrintSetting = InSession; }

        public InSessionPrintSetting InSession { get; } = new InSessionPrintSetting();
        public IPrintSetting CurrentPrintSetting { get; set; }

        public bool SaveAs(string newName)
        {
            if (document.AllElements.OfType<PrintSetting>().Any(p => p.Name == newName))
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The name is already in use.");
            var setting = document.Create(new PrintSetting(), newName);
            setting.PrintParameters = CurrentPrintSetting.PrintParameters.Copy();
            return true;
        }

        /// <summary>Writes the current setting; the in-session setting has nothing to save to.</summary>
        public bool Save()
        {
            if (!(CurrentPrintSetting is PrintSetting))
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The in-session print setting cannot be saved.");
            if (document.OpenTransaction == null)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
            return true;
        }

        public bool Delete()
        {
            if (CurrentPrintSetting is PrintSetting p) { document.Delete(p.Id); CurrentPrintSetting = InSession; return true; }
            return false;
        }
        internal Document Document => document;
    }

    public enum PrintRange { Current, Visible, Select }

    public class PrintManager
    {
        internal PrintManager(Document document) { PrintSetup = new PrintSetup(document); }
        public PrintSetup PrintSetup { get; }
        public PrintRange PrintRange { get; set; } = PrintRange.Current;
        /// <summary>Applies the current print setting; in this stand-in there is no printer to send it to.</summary>
        public void Apply() { }
        ViewSheetSetting viewSheetSetting;
        /// <summary>The view sheet sets; only while the print range is Select, as in the host.</summary>
        public ViewSheetSetting ViewSheetSetting => PrintRange == PrintRange.Select
            ? viewSheetSetting ?? (viewSheetSetting = new ViewSheetSetting(PrintSetup.Document))
            : throw new Autodesk.Revit.Exceptions.InvalidOperationException("The print range is not Select.");
    }
}
