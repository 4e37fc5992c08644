/*
 * Gives the built-in upload properties fixed negative IDs from -998 through -989. It also lists
 * the export status values, running from None through REFILL_OPTIONS, with SUCCESS numbered 10.
 */
namespace PluginCore.Upload.RPC.Models
{
    enum CustomPropertyId
    {
        IfcModelPropertyConfig = -998,
        ActiveViewPropertyId = -997,
        BoxFolderPropertyConfig = -996,
        CalbedexLevel = -995,
        Discipline = -994,
        Subdiscipline = -993,
        DrawingNumber = -992,
        FileName = -991,
        FileVersion = -990,
        UploadDate = -989
    }

	enum ExportStatus
	{
		None = 0,
		FAILED = 1,
		PROCESSING = 2,
		EXPORTING = 3,
		SERVER_REJECTED_AUTHENTICATION = 4,
		CONNECTION_ERROR = 5,

		/// <summary>
		/// Refill firstly filled options for upload
		/// </summary>
		REFILL_OPTIONS = 6,

		SUCCESS = 10
	}
}
