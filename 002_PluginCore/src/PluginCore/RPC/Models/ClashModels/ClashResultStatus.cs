/*
 * Lists the review states of one clash result, numbered from zero.
 */
namespace PluginCore.RPC.Models.ClashModels
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public enum ClashResultStatus
	{
		New = 0,
		Active = 1,
		Reviewed = 2,
		Approved = 3,
		Resolved = 4
	}
}
