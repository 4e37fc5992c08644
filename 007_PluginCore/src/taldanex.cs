/*
 * Shows modal message box windows whose content is a web component loaded from a local folder URL.
 * Initialize stores the URL, a window factory, a text transform and an action runner, and every
 * Show call needs it first. All Show overloads end in ShowMessageBoxSized, which creates the
 * window on the runner and gives each button a numbered ID. It registers a MessageBoxCommands
 * service carrying the display data and a click callback, then blocks in ShowDialog. A click sets
 * DialogResult, closes the window and runs the button's action; closing any other way runs the
 * separate close callback instead.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using TalbeZa.SharedCommands;
using Newtonsoft.Json.Linq;
using static TalbeZa.SharedCommands.MessageBoxCommands;

[ComVisible(false)]
public static class MessageBoxDialog
{
    static bool IsInitialized = false;
    static string LocalDomin_ComponentsFolderUrl;
    /// <summary>
    /// Called with a label string and an empty argument array to produce button text; when
    /// Initialize receives null it returns the string unchanged.
    /// </summary>
    static Func<string, object[], string> ExecJs;
    static int DefaultWidth = 400;
    static int DefaultMinHeight = 180;
    static Func<string, IDialogWindow> CreateWindow = null; // 创建一个窗口

    /// <summary>
    /// Dispatcher.Invoke is synchronous, so the default runner blocks the caller until the action,
    /// including a modal dialog, finishes.
    /// </summary>
    static Action<Action> ActionExecutor = (a) => System.Windows.Application.Current.Dispatcher.Invoke(a); // 在 UI 线程上执行指定动作

    public enum ButtonChoice
    {
        No,
        Yes
    }

    public sealed class ButtonOption
    {
        public string buttonText;
        public MessageBoxButtonType buttonType;
        public Action buttonAction;
    }

    public static bool IsReady() => IsInitialized;
    static void IsInitialized_Set(bool v) =>
        IsInitialized = v;
    /// <summary>
    /// Null JS and runner arguments fall back to defaults; a null window creator is stored as
    /// given.
    /// </summary>
    public static void Initialize(
        string localDomin_ComponentsFolderUrl_ContainingIndexHtml,
        Func<string, IDialogWindow> windowCreator_AcceptWindowUrl,
        Func<string, object[], string> jsExec_AcceptJsStatement,
        Action<Action> actionExecutor_AcceptAction)
    {
        LocalDomin_ComponentsFolderUrl = localDomin_ComponentsFolderUrl_ContainingIndexHtml;
        CreateWindow = windowCreator_AcceptWindowUrl;

        ExecJs = jsExec_AcceptJsStatement ?? ((str, _) => str);
        ActionExecutor = actionExecutor_AcceptAction ?? (a => System.Windows.Application.Current.Dispatcher.Invoke(a));

        IsInitialized_Set(true);
    }

    /// <summary>
    /// Window height grows with content but never below minHeight; the page path is appended to the
    /// folder URL with no separator added.
    /// </summary>
    static IDialogWindow CreateMessageBoxWindow(string title, int width, int minHeight, Action OnMessageBoxClosed_Action)
    {
        if (!IsReady())
        {
            throw new Exception(ResourceDecoder.GetString(1125838502));
        }

        IDialogWindow window = CreateWindow.Invoke(title);

        window.MinHeight = minHeight;
        window.SizeToContent = System.Windows.SizeToContent.Height;
        window.Width = width;

        window.GetDialogContent().Source = new Uri(LocalDomin_ComponentsFolderUrl + "MessageBox/index.html");

        // Removes itself on the first Closing so it runs once; button clicks set DialogResult to
        // true before closing, so the callback only fires for other closes such as the title bar
        // button.
        void clear(object ss, CancelEventArgs ee)
        {
            window.Closing -= clear;

            if (OnMessageBoxClosed_Action != null)
            {
                var s = ss as Window;

                // 窗口不是通过按钮关闭时 DialogResult 为 null
                if (s != null && s.DialogResult == null)
                    OnMessageBoxClosed_Action();
            }
        }
        window.Closing += clear;
        return window;
    }

    #region Fast Access

    public static void ShowMessageBox(string headerText, string bodyText,
        MessageBoxIconKind iconType,
        Action OnMessageBoxClosed,
        ButtonOption[] actions)
        => ShowMessageBoxWithTitle(string.Empty, headerText, bodyText, iconType, OnMessageBoxClosed, actions);

    public static void ShowMessageBoxWithTitle(string title, string headerText, string bodyText,
        MessageBoxIconKind iconType,
        Action OnMessageBoxClosed,
        ButtonOption[] actions)
    {
        ShowMessageBoxSized(title, headerText, bodyText, iconType, DefaultWidth, DefaultMinHeight, OnMessageBoxClosed, actions);
    }

    /// <summary>
    /// Returns Yes or No for the clicked button, or null when the window is closed without one.
    /// </summary>
    public static ButtonChoice? ShowMessageBoxResult(string title, string headerText, string bodyText)
    {
        ButtonChoice? flag = null;

        ButtonOption[] buttons = new ButtonOption[2];
        buttons[0] = new ButtonOption()
        {
            buttonType = MessageBoxButtonType.Ok,
            buttonAction = () => flag = ButtonChoice.Yes,
            buttonText = ExecJs("你确定吗？", new object[0]),
        };
        buttons[1] = new ButtonOption()
        {
            buttonType = MessageBoxButtonType.Cancel,
            buttonAction = () => flag = ButtonChoice.No,
            buttonText = ExecJs("取消", new object[0]),
        };

        ShowMessageBoxWithTitle(title, headerText, bodyText,
             MessageBoxIconKind.Question, () => flag = null, buttons);
        // Under the default runner the show call returns only after the dialog closes, so flag
        // already holds the result here.
        return flag;
    }

    #endregion

    public static void ShowMessageBoxSized(string title, string headerText, string bodyText,
         MessageBoxIconKind iconType, int width, int minHeight, Action OnMessageBoxClosed, ButtonOption[] actions)
    {
        ActionExecutor(() =>
        {
            IDialogWindow window = CreateMessageBoxWindow(title, width, minHeight, OnMessageBoxClosed);

            var messageBoxSomeValues = new MessageBoxCommands(); // 这个是用来隔着命名空间 传递组件参数的

            Dictionary<int, Action>
                PairedButtonIdWithAction =
                new Dictionary<int, Action>();  // 用于做所有按钮使用的存储，方便获取该按钮的回调

            List<MessageBoxComponentButtonInfo> buttons = new List<MessageBoxComponentButtonInfo>();

            // IDs start at 1, so two options get IDs 1 and 2; the component reports one back on
            // click and the dictionary maps it to that option's action.
            int itemIndexForAction = 1; // 初始值：第一次调用时从1开始
            foreach (var item in actions)
            {
                buttons.Add(new MessageBoxComponentButtonInfo()
                {
                    ButtonID = itemIndexForAction,
                    ButtonText = item.buttonText,
                    ButtonType = item.buttonType,
                });
                PairedButtonIdWithAction.Add(itemIndexForAction, item.buttonAction);
                itemIndexForAction++; // 每次调用递增值
            }

            messageBoxSomeValues.MessageBoxInfo =
                new MessageBoxComponentInfo()
                {
                    MessageBoxButtonInfos = buttons,
                    MessageBoxHeaderText = headerText,
                    MessageBoxBodyText = bodyText,
                    MessageBoxIconType = iconType
                };

            // Runs through the runner so the window is touched on the UI thread; the paired action
            // runs only after the window has closed.
            messageBoxSomeValues.OnMessageBoxButtonClickAction =
                (clickedButtonID) => ActionExecutor(() =>
                {
                    window.DialogResult = true;
                    window.Close();

                    // An ID that was never assigned throws KeyNotFoundException here.
                    var methodObject = PairedButtonIdWithAction[clickedButtonID];
                    if (methodObject != null) // 如果事件方法取到 非空 的话就直接加载该方法
                        methodObject();
                });

            window.GetDialogContent().RegisterService(messageBoxSomeValues);
            // ShowDialog blocks this runner call until the window closes.
            window.ShowDialog();
        });
    }
}
