// Stand-in for the host's UIControlledApplication: what the add-in sees while it starts. It
// records the ribbon tabs, panels and dockable panes that the add-in registers.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.UI
{
    public class AddInId
    {
        readonly string name;
        public AddInId(Guid id, string name = "") { Id = id; this.name = name; }
        public Guid Id { get; }
        public string GetAddInName() => name;
    }

    public partial class UIControlledApplication
    {
        readonly List<string> tabs = new List<string>();
        readonly List<RibbonPanel> panels = new List<RibbonPanel>();
        internal readonly Dictionary<Guid, DockablePane> panes = new Dictionary<Guid, DockablePane>();

        public UIControlledApplication(ControlledApplication controlledApplication, AddInId addInId)
        {
            ControlledApplication = controlledApplication;
            ActiveAddInId = addInId;
        }

        public ControlledApplication ControlledApplication { get; }
        public AddInId ActiveAddInId { get; }
        public IList<string> Tabs => tabs.ToList();
        public IList<RibbonPanel> Panels => panels.ToList();

        public void CreateRibbonTab(string tabName)
        {
            if (tabs.Contains(tabName))
                throw new Autodesk.Revit.Exceptions.ArgumentException("Tab " + tabName + " already exists.");
            tabs.Add(tabName);
        }

        public RibbonPanel CreateRibbonPanel(string panelName) => CreateRibbonPanel("Add-Ins", panelName);

        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            if (tabName != "Add-Ins" && !tabs.Contains(tabName))
                throw new Autodesk.Revit.Exceptions.ArgumentException("No tab named " + tabName + ".");
            var panel = new RibbonPanel(tabName, panelName);
            panels.Add(panel);
            return panel;
        }

        public List<RibbonPanel> GetRibbonPanels(string tabName) => panels.Where(p => p.Tab == tabName).ToList();
        public List<RibbonPanel> GetRibbonPanels() => panels.Where(p => p.Tab == "Add-Ins").ToList();
    }
}

namespace Autodesk.Revit.UI
{
    public partial class UIControlledApplication
    {
        public void RegisterDockablePane(DockablePaneId id, string title, IDockablePaneProvider provider)
        {
            if (panes.ContainsKey(id.Guid))
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("A pane with this id is already registered.");
            var data = new DockablePaneProviderData();
            provider.SetupDockablePane(data);
            panes[id.Guid] = DockablePane.Registered[id.Guid] = new DockablePane(id, title, data);
        }

        public DockablePane GetDockablePane(DockablePaneId id)
            => panes.TryGetValue(id.Guid, out var p) ? p : throw new Autodesk.Revit.Exceptions.ArgumentException("No pane with this id is registered.");

        public event EventHandler<Autodesk.Revit.UI.Events.ViewActivatedEventArgs> ViewActivated;
        public event EventHandler<Autodesk.Revit.UI.Events.DockableFrameVisibilityChangedEventArgs> DockableFrameVisibilityChanged;
    }
}
