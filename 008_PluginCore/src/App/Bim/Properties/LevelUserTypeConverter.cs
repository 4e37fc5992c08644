using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace App.Bim.Properties
{
    public sealed class LevelUserTypeConverter : System.Windows.Data.IValueConverter {
        public System.Object Convert(
        System.Object value,
        System.Type targetType,
        System.Object parameter,
        System.Globalization.CultureInfo culture) {
            if (value is PluginCore.RPC.LevelUserTypeEnum level) {
                switch (level) {
                    case PluginCore.RPC.LevelUserTypeEnum.Normal:
                        return "Standardna etaža";
                    case PluginCore.RPC.LevelUserTypeEnum.InsertedStorey:
                        return "Ubačena etaža";
                    case PluginCore.RPC.LevelUserTypeEnum.TopStorey:
                        return "Vršna etaža / Krovna";
                    case PluginCore.RPC.LevelUserTypeEnum.Mezzanin:
                        return "Međukat";
                    case PluginCore.RPC.LevelUserTypeEnum.CrawlSpace:
                        return "Tavan";
                    case PluginCore.RPC.LevelUserTypeEnum.Parterre:
                        return "Prizemlje";
                }
                // Every enum value not matched above, including values added later, gets this
                // label.
                return "Podrum";
            }
            // Values that aren't a LevelUserTypeEnum, including null, produce a null label.
            return null;
        }
        public System.Object ConvertBack(
        System.Object value,
        System.Type targetType,
        System.Object parameter,
        System.Globalization.CultureInfo culture) {
            // The label is passed back unchanged and isn't turned back into an enum value, so
            // two-way bindings get the string.
            return value;
        }
    }
}
