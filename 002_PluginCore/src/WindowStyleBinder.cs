using System.Windows;

/// <summary>
/// Gives a window the style stored under a resource key; an unknown key leaves the default style.
/// </summary>
internal static class aqg
{
	public static void kyx(Window window, string styleKey)
	{
		window.SetResourceReference(FrameworkElement.StyleProperty, styleKey);
	}
}
