using System;
using System.Linq;

using System.Timers;

using PluginCore.RPC;
using PluginCore.RPC.Models;
using PluginCore.RPC.Models.ClashModels;

using System.Runtime.CompilerServices;

namespace PluginCore.Interfaces
{
	/// <summary>
	/// Inherit from this interface to implement all comments services
	/// </summary>
	internal interface ICommentService
	{
		/// <summary>
		/// Used to show SPA applications in the context viewer such as BOX comments
		/// </summary>
		/// <param name="commentId"></param>
		void BoxCommentShow(Int32 commentId);

		/// <summary>
		/// Used to add new comments in the SPA applications
		/// </summary>
		void BoxCommentAdd();

		/// <summary>
		/// Used to notify the SPA context viewer to update its UI to show changes to comments
		/// </summary>
		void NotifyParentRefreshOnClose();
	} // ICommentService
} // namespace
