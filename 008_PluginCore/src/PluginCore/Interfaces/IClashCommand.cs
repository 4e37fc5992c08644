using System.Collections.Generic;
using System.Linq;

using System.Timers;

using System.Runtime.CompilerServices;

using PluginCore.Interfaces;
using PluginCore.RPC;
using PluginCore.RPC.Models;
using PluginCore.RPC.Models.ClashModels;



namespace PluginCore.Interfaces
{
	/// <summary>
	/// Inherit from this interface to implement all clash model commands
	/// </summary>
	internal interface IClashCommand
	{
		/// <summary>
		/// Gets the clash tests.
		/// </summary>
		/// <returns>List&lt;ClashTests&gt;.</returns>
		List<ClashTests> GetClashTests();

		/// <summary>
		/// Selects the clash test.
		/// </summary>
		void SelectClashTest();

		/// <summary>
		/// Gets the clash test meta data.
		/// </summary>
		/// <param name="clashID">The clash identifier.</param>
		/// <returns>ClashTestModel.</returns>
		ClashTestModel GetClashTestMetaData(string clashID);

		/// <summary>
		/// Gets the batch clash result.
		/// </summary>
		/// <param name="clashID">The clash identifier.</param>
		/// <param name="startIndex">Start index.</param>
		/// <param name="endIndex">End index.</param>
		/// <returns>List&lt;ClashResultModel&gt;.</returns>
		List<ClashResultModel> GetBatchClashResult(string clashID, int startIndex, int endIndex);


		
	} // IClashCommand
} // namespace
