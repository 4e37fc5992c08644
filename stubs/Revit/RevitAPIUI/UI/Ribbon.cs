// Stand-in for the host's ribbon: tabs, panels and buttons are recorded so that the host
// example can print what the add-in built.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.UI
{
    public abstract class RibbonItemData
    {
        protected RibbonItemData(string name) { Name = name; }
        public string Name { get; }
        public string Text { get; set; }
        public string ToolTip { get; set; }
        public object Image { get; set; }
        public object LargeImage { get; set; }
    }

    public abstract class ButtonData : RibbonItemData
    {
        protected ButtonData(string name, string text) : base(name) { Text = text; }
    }

    public class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
        {
            AssemblyName = assemblyName;
            ClassName = className;
        }
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string AvailabilityClassName { get; set; }
    }

    public class RibbonItem
    {
        internal RibbonItem(RibbonItemData data) { Data = data; }
        public RibbonItemData Data { get; }
        public string Name => Data.Name;
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
    }

    public class PushButton : RibbonItem
    {
        internal PushButton(PushButtonData data) : base(data) { }
        public string ClassName => ((PushButtonData)Data).ClassName;
        public string AvailabilityClassName => ((PushButtonData)Data).AvailabilityClassName;
    }

    public class RibbonPanel
    {
        readonly List<RibbonItem> items = new List<RibbonItem>();
        internal RibbonPanel(string tab, string name) { Tab = tab; Name = name; }
        public string Tab { get; }
        public string Name { get; }
        public string Title { get => Name; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;

        public RibbonItem AddItem(RibbonItemData data)
        {
            if (items.Any(i => i.Name == data.Name))
                throw new Autodesk.Revit.Exceptions.ArgumentException("An item named " + data.Name + " is already on the panel.");
            RibbonItem item = data is PushButtonData p ? new PushButton(p) : new RibbonItem(data);
            items.Add(item);
            return item;
        }

        public IList<RibbonItem> GetItems() => items.ToList();
    }
}
