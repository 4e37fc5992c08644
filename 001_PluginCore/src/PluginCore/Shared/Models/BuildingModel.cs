/*
 * Plain data record tying a model to its building, base building and model IDs, with external,
 * file and name fields.
 */
using System.Runtime.InteropServices;

namespace PluginCore.Shared.Models
{
  [ComVisible(false)]
  public class BuildingModel
  {
    public string ExternalID { get; set; }
    public string FileID { get; set; }
    public int BuildingID { get; set; }
    public int BuildingBaseID { get; set; }
    public int BuildingModelID { get; set; }
    public string Name { get; set; }
    public string FileName { get; set; }
  }
}
