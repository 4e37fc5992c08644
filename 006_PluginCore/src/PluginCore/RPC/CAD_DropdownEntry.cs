/*
 * One dropdown choice with a nullable key, display text, details and a string Id.
 */
namespace PluginCore.RPC
{
    public class CAD_DropdownEntry
    {
        public int? Key { get; set; }
        public string DisplayValue { get; set; }
        public string Details { get; set; }
        public string Id { get; set; }
    }
}
