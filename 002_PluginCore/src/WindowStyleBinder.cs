using System.Windows;

/// <summary>
/// Gives a window the style stored under a resource key; an unknown key leaves the default style.
/// </summary>
internal static class WindowStyleBinder
{
	public static void SetStyle(Window window, string styleKey)
	{
		window.SetResourceReference(FrameworkElement.StyleProperty, styleKey);
	}
}
