using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using TalbeZa.SharedCommands;
using FluentValidation;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using PluginCore.Upload.RPC.Models;

[ComVisible(false)]
public static partial class MessageBoxService
{
    private static int DefaultWidth = 400;

    private static int DefaultHeight = 180;

    private static bool initialized;

    private static string baseAddress;

    private static Func<string, object[], string> formatter;

    private static Func<string, ProjectResult> windowFactory = null;

    /// <summary>
    /// Until Initialize is called, work is marshalled synchronously onto the WPF application
    /// dispatcher.
    /// </summary>
    private static Action<Action> dispatcher = new Action<Action>((Action action) =>
    {
        Application.Current.Dispatcher.Invoke(action);
    });

    public static bool IsInitialized()
    {
        return initialized;
    }

    private static void SetInitialized(bool value)
    {
        initialized = value;
    }

    public static void Initialize(string address, Func<string, ProjectResult> createWindow, Func<string, object[], string> format, Action<Action> dispatch)
    {
        baseAddress = address;
        windowFactory = createWindow;
        // A null formatter falls back to returning the text unchanged; a null dispatcher falls
        // back to Application.Current's dispatcher.
        formatter = format ?? ((text, args) => text);
        dispatcher = dispatch ?? (action => Application.Current.Dispatcher.Invoke(action));
        SetInitialized(true);
    }

    /// <summary>
    /// Throws if Initialize has not run, since windowFactory and baseAddress are set only there.
    /// </summary>
    private static ProjectResult CreateWindow(string title, int width, int minHeight, Action closeAction)
    {
        if (!IsInitialized())
        {
            throw new Exception(StringTable.cxg(-417485803));
        }
        ProjectResult window = windowFactory.Invoke(title);
        window.MinHeight = minHeight;
        window.SizeToContent = SizeToContent.Height;
        window.Width = width;
        window.__nef41b61551fdb45f723149fd().Source = new Uri(baseAddress + StringTable.cxg(-417485400));
        window.Closing += new CancelEventHandler((object sender, CancelEventArgs args) =>
        {
            if (closeAction != null)
            {
                Window closingWindow = sender as Window;
                // closeAction runs only when the window closes without a DialogResult, such as
                // through the title bar. A button click sets DialogResult first, so it skips this.
                if (closingWindow != null && !closingWindow.DialogResult.HasValue)
                {
                    closeAction();
                }
            }
        });
        return window;
    }

    public static void Show(string headerText, string bodyText, MessageBoxCommands.MessageBoxIconKind iconType, Action closeAction, ButtonSpec[] buttons)
    {
        Show(string.Empty, headerText, bodyText, iconType, closeAction, buttons);
    }

    public static void Show(string title, string headerText, string bodyText, MessageBoxCommands.MessageBoxIconKind iconType, Action closeAction, ButtonSpec[] buttons)
    {
        ShowWithSize(title, headerText, bodyText, iconType, DefaultWidth, DefaultHeight, closeAction, buttons);
    }

    /// <summary>
    /// Returns Yes or No for the button clicked, or null when the window is closed another way. The
    /// result can only be read this way if the show call blocks until the window closes.
    /// </summary>
    public static DialogAnswer? ShowDialog(string title, string headerText, string bodyText)
    {
        DialogAnswer? result = null;
        ButtonSpec[] buttons = new ButtonSpec[2];
        buttons[0] = new ButtonSpec()
        {
            ButtonType = MessageBoxCommands.MessageBoxButtonType.Primary,
            Callback = () => result = DialogAnswer.Yes,
            ButtonText = formatter.Invoke(StringTable.cxg(-417485427), new object[0])
        };
        buttons[1] = new ButtonSpec()
        {
            ButtonType = MessageBoxCommands.MessageBoxButtonType.Secondary,
            Callback = () => result = DialogAnswer.No,
            ButtonText = formatter.Invoke(StringTable.cxg(-417485436), new object[0])
        };
        Show(title, headerText, bodyText, MessageBoxCommands.MessageBoxIconKind.Question, () => result = null, buttons);
        return result;
    }

    public static void ShowWithSize(string title, string headerText, string bodyText, MessageBoxCommands.MessageBoxIconKind iconType, int width, int height, Action closeAction, ButtonSpec[] buttons)
    {
        dispatcher.Invoke(() =>
        {
            ProjectResult window = CreateWindow(title, width, height, closeAction);
            MessageBoxCommands commands = new MessageBoxCommands();
            Dictionary<int, Action> callbacks = new Dictionary<int, Action>();
            List<MessageBoxCommands.MessageBoxComponentButtonInfo> buttonInfos = new List<MessageBoxCommands.MessageBoxComponentButtonInfo>();
            // Button ids start at 1 and follow array order; the page reports a click by id, which
            // is looked up in callbacks.
            int buttonId = 1;
            foreach (ButtonSpec button in buttons)
            {
                buttonInfos.Add(new MessageBoxCommands.MessageBoxComponentButtonInfo()
                {
                    ButtonID = buttonId, ButtonText = button.ButtonText, ButtonType = button.ButtonType
                });
                callbacks.Add(buttonId, button.Callback);
                buttonId++;
            }
            commands.MessageBoxInfo = new MessageBoxCommands.MessageBoxComponentInfo()
            {
                MessageBoxButtonInfos = buttonInfos, MessageBoxHeaderText = headerText, MessageBoxBodyText = bodyText, MessageBoxIconType = iconType
            };
            commands.OnMessageBoxButtonClickAction = new Action<int>((int clickedId) =>
            {
                dispatcher.Invoke(() =>
                {
                    // DialogResult is set before the window closes so the Closing handler treats
                    // this as a button close and does not run closeAction.
                    window.DialogResult = new bool?(true);
                    window.__n0ad4382ff9fa5b689af8e6f5();
                    Action callback = callbacks[clickedId];
                    if (callback != null)
                    {
                        callback();
                    }
                });
            });
            window.__nef41b61551fdb45f723149fd().gkr<MessageBoxCommands>(commands);
            window.__n01f4860f24a540ef9977d0ba();
        });
    }

    public sealed class ButtonSpec
    {
        public string ButtonText;

        public MessageBoxCommands.MessageBoxButtonType ButtonType;

        public Action Callback;
    }
}
