/*
 * Turns a LevelUserTypeEnum value into display text for WPF bindings by fetching a string from
 * ResourceStrings.hxd with a fixed numeric key for each member. Input of any other type gives
 * null, and converting back does no mapping.
 */
using PluginCore.RPC;
using System;
using System.Globalization;
using System.Windows.Data;
namespace App.Converters
{
    public sealed class LevelUserTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is LevelUserTypeEnum)
            {
                switch ((LevelUserTypeEnum)value)
                {
                    case LevelUserTypeEnum.Normal:
                        return ResourceStrings.hxd(1302381850);
                    case LevelUserTypeEnum.InsertedStorey:
                        return ResourceStrings.hxd(1302382053);
                    case LevelUserTypeEnum.TopStorey:
                        return ResourceStrings.hxd(1302382079);
                    case LevelUserTypeEnum.Mezzanin:
                        return ResourceStrings.hxd(1302382030);
                    case LevelUserTypeEnum.CrawlSpace:
                        return ResourceStrings.hxd(1302382047);
                    case LevelUserTypeEnum.Parterre:
                        return ResourceStrings.hxd(1302381997);
                    // Any value not matched above, including an integer cast to the enum, falls
                    // back to this shared key.
                    default:
                        return ResourceStrings.hxd(1302382014);
                }
            }
            else
            {
                // This also covers a null binding value.
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value passes through unchanged, so displayed text is never turned back into the
            // enum.
            return value;
        }
    }
}
