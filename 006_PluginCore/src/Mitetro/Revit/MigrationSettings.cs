/*
 * Extends the base Settings with two free-form configuration strings and two integer size limits,
 * giving the limits defaults in the constructor and exposing a typed view of the shared base
 * instance.
 */
using Calbedex.Plugins.Revit;

namespace Mitetro.Revit
{
  public sealed class MigrationSettings : Settings
  {
    public MigrationSettings()
    {
      KayerFilesMaxSize = 10_000_000;
      ModelFilesMaxSize = 20_000_000;
    }

    /// <summary>
    /// The as-cast yields null when Settings.Instance is null or another Settings type, so callers
    /// must check.
    /// </summary>
    new public static MigrationSettings Instance
    {
      get { return Settings.Instance as MigrationSettings; }
    }

    private string _disciplinesConfig;
    public string DisciplinesConfig
    {
      get { return _disciplinesConfig; }
      set { _disciplinesConfig = value; }
    }

    private string _areasConfig;
    public string AreasConfig
    {
      get { return _areasConfig; }
      set { _areasConfig = value; }
    }

    private int _kayerFilesMaxSize;
    public int KayerFilesMaxSize
    {
      get { return _kayerFilesMaxSize; }
      set { _kayerFilesMaxSize = value; }
    }

    private int _modelFilesMaxSize;
    public int ModelFilesMaxSize
    {
      get { return _modelFilesMaxSize; }
      set { _modelFilesMaxSize = value; }
    }

  }
}
