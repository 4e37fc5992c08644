using System;
using System.Linq;

using System.Timers;

using PluginCore.Interfaces;
using PluginCore.RPC.Models;
using PluginCore.RPC.Models.ClashModels;

using System.Runtime.CompilerServices;
using PluginCore.RPC;

namespace PluginCore.Interfaces
{
	/// <summary>
	/// Inherit from this inteface to implement all model validation commands
	/// </summary>
	internal interface ICommentsCommand
	{
		/// <summary>
		/// The selection methods set the comment target. CanCreate reports whether a comment can be
		/// made now.
		/// </summary>
		void SelectFile(string drawingId);

		void SelectModel(BoxCommentLocationModel model);

		BoxCommentLocationModel GetModel();

		/// <summary>
		/// Kept for existing callers; new code takes the image through GetModel().
		/// </summary>
		[Obsolete("This method is replaced by the full implementation of GetModel()")] 
		string GetScreenShot();

		bool CanCreate();
	} // ICommentsCommand
} // namespace
