/*
 * Describes a custom plugin button: its name, settings menu, icon and placement.
 */
using System;

namespace PluginCore.Upload.RPC.Models
{
    public class PluginWeb_CustomButton
    {
        public String Name;
        public String CustomSettingsMenu;
        public String Icon;
        public ButtonPlacement Placement;
    }
}
