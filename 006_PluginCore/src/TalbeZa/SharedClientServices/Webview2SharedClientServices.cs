using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace TalbeZa.SharedClientServices
{
    /// <summary>
    /// Class for the SharedLanguageClientService
    /// </summary>
    [ComVisibleAttribute(false)]
    public class WebViewSharedLanguageClientService : SharedClientServices.SharedClientServiceBase
    {   
        /// <summary>
        /// Gets the namespace.
        /// </summary>
        /// <value>
        /// The namespace.
        /// </value>
        public override string ClientServiceNamespace
        {
            get
            {
                return Constants.WebviewClientServiceNamespace;
            }
        }        

        /// <summary>
        /// Updates the language.
        /// </summary>
        /// <param name="language">The language.</param>
        public void UpdateLanguage(Language language)
        {
            // The current method's metadata is passed, so the client call is dispatched by this
            // method's name; renaming it changes the call the web page receives.
            this.InvokeClient(MethodInfo.GetCurrentMethod(), language);
        }
    }

    /// <summary>
    /// Exposes the routing client service under its own namespace; the module constants name the
    /// targets that routing can point to.
    /// </summary>
    [ComVisibleAttribute(false)]
    public class WebViewSharedRoutingClientService : SharedClientServices.SharedClientServiceBase
    {
        /// <summary>
        /// This is a module constant. It is only used to describe the plugins module.
        /// </summary>
        public const String PLUGINS_MODULE = "plugins";
        /// <summary>
        /// This is a module constant. It is only used to describe the boxsync module.
        /// </summary>
        public const String BOXSYNC_MODULE = "boxsync";

        /// <summary>
        /// Gets the namespace.
        /// </summary>
        /// <value>
        /// The namespace.
        /// </value>
        public override string ClientServiceNamespace
        {
            get
            {
                return Constants.WebviewSharedRoutingClientServiceNameSpace;
            }
        }
    }
}
