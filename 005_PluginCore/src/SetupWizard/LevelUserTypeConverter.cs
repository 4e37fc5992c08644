/*
 * Turns a LevelUserTypeEnum value into a German display label for WPF data binding. A boxed value
 * of any other type, including null, gives null, and an enum value outside the six named cases
 * gives the fallback label. Conversion back is a pass-through.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using PluginCore.RPC;


namespace SetupWizard
{
  public sealed class LevelUserTypeConverter : IValueConverter
  {
    #region

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value is LevelUserTypeEnum)
      {
        switch ((LevelUserTypeEnum)value)
        {
          case LevelUserTypeEnum.Normal:
            return "Geschoss";
          case LevelUserTypeEnum.InsertedStorey:
            return "Zwischengeschoss";
          case LevelUserTypeEnum.TopStorey:
            return "Dachgeschoss";
          case LevelUserTypeEnum.Mezzanin:
            return "Halbgeschoss";
          case LevelUserTypeEnum.CrawlSpace:
            return "Kriechkeller";
          case LevelUserTypeEnum.Parterre:
            return "Erdgeschoss";
          // Reached by enum values not named above, for example an integer cast to
          // LevelUserTypeEnum.
          default:
            return "Unbekannt";
        }
      }

      return null;
    }

    /// <summary>
    /// Returns the incoming value unchanged, so a two-way binding gets back whatever the target
    /// held, with no mapping from label to enum.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      object actTypeEnum = value;
      return actTypeEnum;
    }

    #endregion
  }
}
