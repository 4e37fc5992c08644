/*
 * A WPF value converter that turns a LevelUserTypeEnum value into display text, giving one decoded
 * resource string per named member and a fallback string for any other value. ConvertBack does no
 * mapping in the reverse direction.
 */
namespace BoxUpload
{
    public sealed class LevelUserTypeConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any non-enum input, including null, yields null, so the binding target receives no
            // text.
            if (!(value is PluginCore.RPC.LevelUserTypeEnum)) { return null; }

            switch ((PluginCore.RPC.LevelUserTypeEnum)value)
            {
                case PluginCore.RPC.LevelUserTypeEnum.Normal:
                    return StringResolver.Decode(344088426);
                case PluginCore.RPC.LevelUserTypeEnum.InsertedStorey:
                    return StringResolver.Decode(344088469);
                case PluginCore.RPC.LevelUserTypeEnum.TopStorey:
                    return StringResolver.Decode(344088463);
                case PluginCore.RPC.LevelUserTypeEnum.Mezzanin:
                    return StringResolver.Decode(344088510);
                case PluginCore.RPC.LevelUserTypeEnum.CrawlSpace:
                    return StringResolver.Decode(344088495);
                case PluginCore.RPC.LevelUserTypeEnum.Parterre:
                    return StringResolver.Decode(344088541);
                // Reached by enum values outside the six named members, for example an undefined
                // integer cast to the enum.
                default:
                    return StringResolver.Decode(344088526);
            }
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The input is returned as it is, and no text-to-enum mapping is attempted.
            return value;
        }
    }
}
