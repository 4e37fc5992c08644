/*
 * Bit flags for model generation that combine with bitwise OR; None is no bits set.
 */
using System;

namespace PluginCore.Upload.Models
{
	[Flags]
	public enum ModelGeneration
	{
		None = 0,

		UnScaledViews = (1 << 0)
	}
}
