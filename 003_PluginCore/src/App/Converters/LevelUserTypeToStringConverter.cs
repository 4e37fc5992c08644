/*
 * WPF value converter that turns a level user type enum into display text for bindings, with
 * one-way mapping only. ConvertBack passes values through untouched.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;

namespace App.Converters
{
    public sealed class LevelUserTypeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything that is not this enum, including null, yields null.
            if (value is PluginCore.RPC.LevelUserTypeEnum)
            {
                switch ((PluginCore.RPC.LevelUserTypeEnum)value)
                {                                   
                    // Unlisted enum values break out of the switch and fall through to "First
                    // storey" below.
                    default:
                        break;
                    case PluginCore.RPC.LevelUserTypeEnum.Normal:
                        return "Casual";
                    case PluginCore.RPC.LevelUserTypeEnum.InsertedStorey:
                        return "Inserted storey";
                    case PluginCore.RPC.LevelUserTypeEnum.TopStorey:
                        return "Top storey";
                    case PluginCore.RPC.LevelUserTypeEnum.Mezzanin:
                        return "Mezzanin";
                    case PluginCore.RPC.LevelUserTypeEnum.CrawlSpace:
                        return "Crawl space";
                    case PluginCore.RPC.LevelUserTypeEnum.Parterre:
                        return "Parterre floor";
                }
                // Reached only through the default branch.
                return "First storey";
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value comes back unchanged, so a displayed string stays a string and is not
            // mapped back to the enum.
            object result = value;
            return result;
        }
    }
}
