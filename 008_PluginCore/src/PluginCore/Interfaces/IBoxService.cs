using System.Collections.Generic;
using System.Linq;

using System.Timers;

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using PluginCore.Interfaces;
using PluginCore.RPC;
using PluginCore.RPC.Models;

namespace PluginCore.Interfaces
{
	/// <summary>
	/// Inherit from this interface to implement all model validation commands
	/// </summary>
	[ComVisibleAttribute(false)]
	public interface IBoxService
	{
		/// <summary>
		/// Gets the model file(s).
		/// </summary>
		/// <param name="drawingExtenalAndName">The drawing extenal and name.</param>
		/// <param name="include3DFile">if set to <c>true</c> [include3D file].</param>
		/// <param name="modelName">Name of the model.</param>
		/// <param name="buildingModelID">The building model identifier.</param>
		/// <param name="buildingBaseID">The building base identifier.</param>
		/// <returns>List&lt;PririLorFile&gt;.</returns>
		List<PririLorFile> GetFiles(List<KeyValueStringString> drawingExtenalAndName, bool include3DFile, string modelName, int? buildingModelID, int buildingBaseID);

		/// <summary>
		/// Validates the files3.
		/// </summary>
		/// <param name="files">The files.</param>
		/// <param name="deletedDrawingExternalIDs">The deleted drawing external i ds.</param>
		/// <param name="buildingBaseID">The building base identifier.</param>
		/// <param name="skipWarnings">if set to <c>true</c> [skip warnings].</param>
		/// <returns>ValidationResult.</returns>
		ValidationResult ValidateFiles3(List<PririLorFile> files, List<string> deletedDrawingExternalIDs, int buildingBaseID, bool skipWarnings);


	} // IBoxService
} // namespace
