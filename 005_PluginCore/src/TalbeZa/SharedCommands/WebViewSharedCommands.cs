/*
 * Exposes web view commands under a namespace equal to the class name and passes each call
 * straight to the IProgressReporter held in WebViewSharedCommandsBehaviour. GetAuth returns its
 * GetTitle, GetProjectID returns its GetIndex, CloseProgram calls Start, and the height update
 * calls UpdateProgress. The reporter must be assigned before any command runs, or the call throws
 * NullReferenceException.
 */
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

        private IProgressReporter webViewSharedCommandsBehaviour;

        public IProgressReporter WebViewSharedCommandsBehaviour
        {
            get { return webViewSharedCommandsBehaviour; }
            set { webViewSharedCommandsBehaviour = value; }
        } 

        public string GetAuth()
        {
            return WebViewSharedCommandsBehaviour.GetTitle();
        } 

        public int? GetProjectID()
        {
            return WebViewSharedCommandsBehaviour.GetIndex();
        }

        public void CloseProgram()
        {
            WebViewSharedCommandsBehaviour.Start();
        }

        /// <summary>
        /// The height is passed on unchanged, with no range check.
        /// </summary>
        public void WebViewWindowDialogHeightUpdated(double heightInPixels)
        {
            WebViewSharedCommandsBehaviour.UpdateProgress(heightInPixels);
        }
    }
}
