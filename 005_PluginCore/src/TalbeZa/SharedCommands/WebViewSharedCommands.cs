using TalbeZa.Properties;
using Newtonsoft.Json;
using PluginCore.RPC;
using System;
using System.Collections.Generic;

namespace TalbeZa.SharedCommands
{


    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class WebViewSharedCommands : CommandModuleBase
    {
        

       public override string CommandsNamespace => nameof(WebViewSharedCommands);

        /// <summary>
        /// Every method below forwards to this host. If it was never set, each call throws
        /// NullReferenceException.
        /// </summary>
        private ComHost webViewSharedCommandsBehaviour;

        public ComHost WebViewSharedCommandsBehaviour
        {
            get { return webViewSharedCommandsBehaviour; }
            set { webViewSharedCommandsBehaviour = value; }
        } 

        public string GetAuth()
        {
            return WebViewSharedCommandsBehaviour.GetAuth();
        } 

        public int? GetProjectID()
        {
            return WebViewSharedCommandsBehaviour.GetProjectID();
        }

        public void CloseProgram()
        {
            WebViewSharedCommandsBehaviour.CloseProgram();
        }

        public void WebViewWindowDialogHeightUpdated(double heightInPixels)
        {
            WebViewSharedCommandsBehaviour.WebViewWindowDialogHeightUpdated(heightInPixels);
        }
    }
}
