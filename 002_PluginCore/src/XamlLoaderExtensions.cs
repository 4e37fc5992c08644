/*
 * Loads a compiled markup resource from this assembly into an element that already exists.
 * LoadXaml builds a relative pack path from the assembly name and the lowercased resource name,
 * opens the resource stream and sets the parser's base URI. It then hands stream, context and
 * element to the reader. Each step goes through reflection on non-public framework members, and
 * any failure is logged and rethrown.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Navigation;

[ComVisible(false)]
public static class XamlLoaderExtensions
{
    /// <summary>
    /// Loads the compiled markup resource of the given name into the element
    /// </summary>
    public static void LoadXaml(this FrameworkElement element, string name)
    {
        string resourceName = name.ToLower();
        string assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
        string path = StringResolver.Decode(344105391) + assemblyName + StringResolver.Decode(344140439) + resourceName + StringResolver.Decode(344140467);
        try
        {
            Uri uri = new Uri(path, UriKind.Relative);
            Stream stream = ((PackagePart)typeof(Application).GetMethod(StringResolver.Decode(344140479), BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { uri })).GetStream();
            Uri baseUri = new Uri((Uri)typeof(BaseUriHelper).GetProperty(StringResolver.Decode(344140504), BindingFlags.Static | BindingFlags.NonPublic).GetValue(null, null), uri);
            ParserContext context = new ParserContext { BaseUri = baseUri };
            // If the reader method is not found, this call does nothing and raises no error.
            typeof(XamlReader).GetMethod(StringResolver.Decode(344140531), BindingFlags.Static | BindingFlags.NonPublic)?.Invoke(null, new object[] { stream, context, element, true });
        }
        catch (Exception ex)
        {
            ErrorLogger.GetInstance().Log(StringResolver.Decode(344140540), ex, false, false);
            throw;
        }
    }
}
