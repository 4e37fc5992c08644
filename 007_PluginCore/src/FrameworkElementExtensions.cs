/*
 * Loads compiled XAML (BAML) from this assembly's resources into an existing FrameworkElement. It
 * builds a pack-style relative URI, then uses reflection on non-public WPF members to open the
 * resource stream and find the application base URI. It then calls the BAML loader with the
 * element as the root, so the element itself is populated. Any failure raises an alert and is
 * rethrown to the caller.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

/// <summary>
/// Provides several extension methods for WPF framework.
/// </summary>
[ComVisible(false)]
public static class FrameworkElementExtensions
{
    /// <summary>
    /// Initializes the instance of FrameworkElement class from XAML at runtime.
    /// </summary>
    /// <param name="frameworkElement">Target FrameworkElement instance.</param>
    /// <param name="xamlResource">Relative path to a resource.</param>
    public static void LoadXamlPage(this FrameworkElement frameworkElement, string xamlResource)
    {
        string path = xamlResource.ToLower();
        string assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
        // For assembly "Demo" and "Views/Main.xaml", this gives "/Demo;component/views/main.xaml".
        string uri = $"/{assemblyName};component/{path}";
        try
        {
            var relativeUri = new Uri(uri, UriKind.Relative);
            // If reflection cannot find this member, the Invoke below throws, and the catch block
            // handles that exception.
            var pack = typeof(Application).GetMethod("GetResourcePart", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            var stream = ((System.IO.Packaging.PackagePart)pack.Invoke(null, new object[] { relativeUri })).GetStream();
            var uriBase = (Uri)typeof(System.Windows.Navigation.BaseUriHelper).GetProperty("PackAppBaseUri", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null, null);
            // The parser needs this absolute base so that relative URIs inside the XAML resolve
            // against the resource's own location.
            var uriContext = new Uri(uriBase, relativeUri);
            var parserContext = new System.Windows.Markup.ParserContext();
            parserContext.BaseUri = uriContext;

            // The existing element is passed as the root object. If LoadBaml is not found, the
            // null-conditional call is skipped and nothing is loaded.
            typeof(System.Windows.Markup.XamlReader).GetMethod("LoadBaml",
                 System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)?.Invoke(null, new object[] { stream, parserContext, frameworkElement, true });
        }
        catch (Exception ex)
        {
            Logger.Instance.Alert("Unable to load the XAML resource.", ex, false, false);
            // A bare throw keeps the original stack trace after the alert.
            throw;
        }
    }
}
