// Stand-in for the host's Autodesk.Revit.ApplicationServices: the running product and its version.
using System;

namespace Autodesk.Revit.ApplicationServices
{
    public enum ProductType { Unknown, Revit, MEP, Structure, Architecture, LT, Navisworks, InfraWorks, Monitor }

    public enum LanguageType { Unknown = -1, English_USA = 0, German, Spanish, French, Italian, Dutch, Chinese_Simplified, Chinese_Traditional, Japanese, Korean, Russian, Czech, Polish, Hungarian, Brazilian_Portuguese, English_GB }

    /// <summary>The product as seen while the add-in starts.</summary>
    public class ControlledApplication
    {
        public ControlledApplication(ProductType product, string versionNumber, string versionName, string versionBuild)
        {
            Product = product;
            VersionNumber = versionNumber;
            VersionName = versionName;
            VersionBuild = versionBuild;
        }

        public ProductType Product { get; }
        public string VersionNumber { get; }
        public string VersionName { get; }
        public string VersionBuild { get; }
        public LanguageType Language { get; set; } = LanguageType.English_USA;
    }

    /// <summary>The product while commands run.</summary>
    public class Application
    {
        public Application(ControlledApplication controlled) { Controlled = controlled; }
        internal ControlledApplication Controlled { get; }
        public ProductType Product => Controlled.Product;
        public string VersionNumber => Controlled.VersionNumber;
        public string VersionName => Controlled.VersionName;
        public string VersionBuild => Controlled.VersionBuild;
        public LanguageType Language => Controlled.Language;
        public string Username { get; set; } = Environment.UserName;
        public Autodesk.Revit.Creation.Application Create { get; } = new Autodesk.Revit.Creation.Application();
        /// <summary>The shared parameter file; OpenSharedParameterFile reads it, or gives null when none is set or it does not exist.</summary>
        public string SharedParametersFilename { get; set; } = "";
        public Autodesk.Revit.DB.DefinitionFile OpenSharedParameterFile() =>
            string.IsNullOrEmpty(SharedParametersFilename) || !System.IO.File.Exists(SharedParametersFilename) ? null : new Autodesk.Revit.DB.DefinitionFile(SharedParametersFilename);
        /// <summary>The models open in the session: those whose Application this is.</summary>
        public Autodesk.Revit.DB.DocumentSet Documents => new Autodesk.Revit.DB.DocumentSet(OpenDocuments);
        internal System.Collections.Generic.List<Autodesk.Revit.DB.Document> OpenDocuments { get; } = new System.Collections.Generic.List<Autodesk.Revit.DB.Document>();
        /// <summary>The named library folders: the stand-in session has none.</summary>
        public System.Collections.Generic.IDictionary<string, string> GetLibraryPaths() => new System.Collections.Generic.Dictionary<string, string>();
    }
}
