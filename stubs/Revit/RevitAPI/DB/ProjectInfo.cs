// Part of the Revit stand-in: Autodesk.Revit.DB.ProjectInfo (the project information element) and the
// document's Settings with its Categories.
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ProjectInfo : Element
    {
    }

    public class Settings
    {
        internal Settings(Document document) { Categories = new Categories(document); }
        public Categories Categories { get; }
    }

    public class Categories
    {
        readonly Document document;
        internal Categories(Document document) { this.document = document; }
        /// <summary>The document's category of that id; a built-in category the model has no element of yet is added under its name.</summary>
        public Category this[BuiltInCategory categoryId] => document.GetOrAddCategory(categoryId.ToString().Replace("OST_", ""), (int)categoryId);
        public Category this[string name] => document.AllElements.Select(e => e.Category).FirstOrDefault(c => c?.Name == name);
    }

    public class SaveAsOptions
    {
        public bool OverwriteExistingFile { get; set; }
    }
}
