/*
 * Shows modal message boxes from static state that Initialize fills in: a base URL, a window
 * factory keyed by view name, a translator and a dispatcher. Every show runs on the dispatcher,
 * builds a window through CreateWindow, and maps each ButtonSpec to a numbered button. It then
 * gives the box contents and a click callback to the window's view model before ShowDialog.
 * ShowConfirm builds a two-button box on this path and turns the clicked button into a
 * ConfirmResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using TalbeZa.SharedCommands;

[ComVisible(false)]
public static partial class MessageBoxDialog
{
    /// <summary>
    /// Set only by Initialize; CreateWindow throws while it is false, so no dialog can be shown
    /// before Initialize.
    /// </summary>
    private static bool isReady;
    private static string baseUrl;
    private static int defaultWidth = 400;
    private static int defaultMinHeight = 180;
    /// <summary>
    /// Null until Initialize runs; ShowConfirm calls it to build button labels, so Initialize must
    /// come before ShowConfirm too.
    /// </summary>
    private static Func<string, object[], string> translate;
    private static Func<string, IDialogWindow> windowFactory = null;
    /// <summary>
    /// The default marshals onto the WPF application dispatcher and blocks until the action has
    /// run; Initialize can replace it.
    /// </summary>
    private static Action<Action> dispatch = delegate (Action action)
    {
        Application.Current.Dispatcher.Invoke(action);
    };

    public static bool IsReady()
    {
        return isReady;
    }

    private static void SetReady(bool value)
    {
        isReady = value;
    }

    public static void Initialize(string url, Func<string, IDialogWindow> createWindow, Func<string, object[], string> translator =default, Action<Action> dispatcher =default)
    {
        baseUrl = url;
        windowFactory = createWindow;
        // Without a translator the key text is returned unchanged and the arguments are ignored.
        translate = translator ?? ((string text, object[] args) => text);
        dispatch = dispatcher ?? delegate (Action action)
        {
            Application.Current.Dispatcher.Invoke(action);
        };
        SetReady(true);
    }

    private static IDialogWindow CreateWindow(string viewName, int width, int minHeight, Action onClosedWithoutResult)
    {
        if (!IsReady())
        {
            throw new Exception(StringResolver.Decode(344128427));
        }
        IDialogWindow window = windowFactory(viewName);
        window.MinHeight = minHeight;
        // Width stays fixed while the height follows the content, never below minHeight.
        window.SizeToContent = SizeToContent.Height;
        window.Width = width;
        window.GetViewModel().Source = new Uri(baseUrl + StringResolver.Decode(344128022));
        window.Closing += new CancelEventHandler(delegate (object sender, CancelEventArgs args)
        {
            var closingWindow = sender as Window;
            // A button click sets DialogResult before closing, so only closes without a result
            // call onClosedWithoutResult. If the sender is not a Window, the callback is not
            // called.
            if ((closingWindow != null) && !(closingWindow.DialogResult.HasValue))
            {
                onClosedWithoutResult?.Invoke();
            }
        });
        return window;
    }

    public static void ShowMessageBox(string header, string body, MessageBoxCommands.MessageBoxIconKind icon, Action onClosed =default, params ButtonSpec[] buttons)
    {
        ShowMessageBox(string.Empty, header, body, icon, onClosed, buttons);
    }

    public static void ShowMessageBox(string viewName, string header, string body, MessageBoxCommands.MessageBoxIconKind icon, Action onClosed =default, params ButtonSpec[] buttons)
    {
        ShowMessageBox(viewName, header, body, icon, defaultWidth, defaultMinHeight, onClosed, buttons);
    }

    public static ConfirmResult? ShowConfirm(string viewName, string header, string body)
    {
        // Stays null unless a button callback sets it. ShowConfirm relies on dispatch running the
        // action before returning and on ShowDialog blocking, so the callbacks have run by the
        // return.
        ConfirmResult? result = default(ConfirmResult?);
        ShowMessageBox(viewName, header, body, MessageBoxCommands.MessageBoxIconKind.FaultError, delegate
        {
            result = default(ConfirmResult?);
        }, new ButtonSpec { Text = translate(StringResolver.Decode(344128051), new object[0]), ButtonType = MessageBoxCommands.MessageBoxButtonKind.Positive, Callback = delegate
        {
            result = new ConfirmResult?(ConfirmResult.Positive);
        }
        }, new ButtonSpec { Text = translate(StringResolver.Decode(344128058), new object[0]), ButtonType = MessageBoxCommands.MessageBoxButtonKind.Negative, Callback = delegate
        {
            result = new ConfirmResult?(ConfirmResult.Negative);
        }
        });
        return result;
    }

    public static void ShowMessageBox(string viewName, string header, string body, MessageBoxCommands.MessageBoxIconKind icon, int width, int minHeight, Action onClosed, params ButtonSpec[] buttons)
    {
        dispatch(delegate
        {
            IDialogWindow window = CreateWindow(viewName, width, minHeight, onClosed);
            MessageBoxCommands commands = new MessageBoxCommands();
            Dictionary<int, Action> actions = new Dictionary<int, Action>();
            List<MessageBoxCommands.MessageBoxComponentButtonInfo> buttonInfos = new List<MessageBoxCommands.MessageBoxComponentButtonInfo>();
            // IDs start at 1 and follow the array order. Two buttons get IDs 1 and 2, each mapped
            // to its own callback, and the view reports the clicked ID back.
            int buttonId = 1;
            foreach (var button in buttons)
            {
                buttonInfos.Add(new MessageBoxCommands.MessageBoxComponentButtonInfo
                {
                    ButtonID = buttonId,
                    ButtonText = button.Text,
                    ButtonType = button.ButtonType
                });
                actions.Add(buttonId, button.Callback);
                buttonId++;
            }
            commands.MessageBoxInfo = new MessageBoxCommands.MessageBoxComponentInfo
            {
                MessageBoxButtonInfos = buttonInfos,
                MessageBoxHeaderText = header,
                MessageBoxBodyText = body,
                MessageBoxIconType = icon
            };
            // Sets DialogResult first so the Closing handler skips onClosed, then closes the
            // window and runs the button's callback, which may be null. An ID not handed out here
            // throws KeyNotFoundException.
            commands.OnMessageBoxButtonClickAction = new Action<int>(clickedId =>
            {
                dispatch(delegate
                {
                    window.DialogResult = true;
                    window.Close2();
                    actions[clickedId]?.Invoke();
                });
            }
            );
            window.GetViewModel().RegisterService<MessageBoxCommands>(commands);
            window.ShowDialog();
        });
    }

    /// <summary>
    /// Plain data for one button: its label, its kind and the action run after the dialog closes on
    /// its click.
    /// </summary>
    public sealed class ButtonSpec
    {
        public string Text;
        public MessageBoxCommands.MessageBoxButtonKind ButtonType;
        public Action Callback;
    }
}
