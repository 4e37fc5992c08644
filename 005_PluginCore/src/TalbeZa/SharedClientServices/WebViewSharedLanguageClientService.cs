using System.Reflection;
using System.Runtime.InteropServices;

// ReSharper disable InconsistentNaming

namespace TalbeZa.SharedClientServices
{
	[ComVisible(false)]
    public class WebViewSharedLanguageClientService : ServiceClientBase 
	{
        /// <summary>
        /// The name the web view uses to route notifications to this service.
        /// </summary>
        public override string ClientServiceNamespace
        {
            get { return "WebViewSharedLanguageClientService"; }
        }

        /// <summary>
        /// Updates the language
        /// </summary>
        /// <param name="language"> The new language information.</param>
        public void UpdateLanguage(Language language)
        {
            // The notification is named after this method, so renaming UpdateLanguage changes what
            // the web view receives.
            SendNotification(MethodBase.GetCurrentMethod(), new object[] { language });
        }
	}
}
