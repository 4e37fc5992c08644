using System;
using System.Windows;
using System.Windows.Markup;

/// <summary>
/// Loads a control's compiled markup, as a generated InitializeComponent does: through the
/// control's own component connector when the markup compiler gave it one, else from the
/// component address.
/// </summary>
internal static class ComponentLoader
{
	public static void Load(object component, string componentUri)
	{
		if (component is IComponentConnector connector)
		{
			connector.InitializeComponent();
			return;
		}
		Application.LoadComponent(component, new Uri(componentUri, UriKind.Relative));
	}
}
