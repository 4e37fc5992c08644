using System;

// The font engines and glyph shapes report through these callbacks; until a loader sets them
// they are the same no-ops its constructor puts in place of a null argument.
internal sealed partial class ModelLoader
{
	/// <summary>
	/// Both callbacks are static, so each new loader replaces them for all instances. A null
	/// argument becomes a no-op, so callers never need a null check.
	/// </summary>
	internal static Action<object> defaultCallback = delegate(object A_0)
	{
	};
	internal static Action<object> noopCallback = delegate(object A_0)
	{
	};
}
