/*
 * Shows modal message boxes on the UI thread and runs a caller callback for the button pressed.
 * Initialize must run first: it stores the base URL and the window factory, plus a localizer that
 * defaults to returning the key and a UI invoker that defaults to the WPF application dispatcher.
 * CreateWindow throws until Initialize has run. The shorter overloads fill in a blank window name
 * and the default size, then call the width/height overload, which numbers the buttons and binds a
 * MessageBoxCommands object to the window before showing it. ShowDialog builds a Yes/No question
 * on top of this and reads the choice back from the button callbacks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;
using TalbeZa.SharedCommands;

[ComVisible(false)]
public static partial class MessageBoxHost
{
	/// <summary>
	/// Set only by Initialize; CreateWindow throws while it is false.
	/// </summary>
	private static bool initialized;
	private static string baseUrl;
	private static Func<string, object[], string> localize;
	/// <summary>
	/// The default width and height are used by the overloads that take no size. The height becomes
	/// MinHeight, because the window sizes its height to its content.
	/// </summary>
	private static int defaultWidth = 400;
	private static int defaultHeight = 180;
	/// <summary>
	/// Stays null until Initialize sets it; CreateWindow calls it to build each window.
	/// </summary>
	private static Func<string, IDialogWindow> windowFactory = null;
	/// <summary>
	/// Runs the action synchronously on the current WPF application's dispatcher; Initialize
	/// replaces it.
	/// </summary>
	private static Action<Action> uiInvoker = delegate (Action action)
	{
		Dispatcher dispatcher = Application.Current.Dispatcher;
		Action callback = action;
		dispatcher.Invoke(callback);
	};
	public static bool IsInitialized()
	{
		return MessageBoxHost.initialized;
	}

	private static void SetInitialized(bool value)
	{
		MessageBoxHost.initialized = value;
	}

	public static void Initialize(string url, Func<string, IDialogWindow> factory, Func<string, object[], string> localizer, Action<Action> invoker)
	{
		MessageBoxHost.baseUrl = url;
		MessageBoxHost.windowFactory = factory;
		Func<string, object[], string> func = localizer;
		if (localizer == null)
		{
			// With no localizer, the key itself becomes the text and the arguments are ignored.
			func = ((string key, object[] args) => key);
		}
		MessageBoxHost.localize = func;
		Action<Action> action = invoker;
		if (invoker == null)
		{
			action = delegate (Action callback)
			{
				Dispatcher dispatcher = Application.Current.Dispatcher;
				Action work = callback;
				dispatcher.Invoke(work);
			};
		}
		MessageBoxHost.uiInvoker = action;
		MessageBoxHost.SetInitialized(true);
	}

	private static IDialogWindow CreateWindow(string windowName, int width, int minHeight, Action closedCallback)
	{
		if (!MessageBoxHost.IsInitialized())
		{
			throw new Exception(ResourceStrings.hws(446035327));
		}
		IDialogWindow window = MessageBoxHost.windowFactory(windowName);
		window.MinHeight = minHeight;
		window.SizeToContent = SizeToContent.Height;
		window.Width = width;
		// The suffix is joined to baseUrl by plain concatenation, so any path separator has to
		// come from one of the two strings.
		window.GetContext().Source = new Uri(MessageBoxHost.baseUrl + ResourceStrings.hws(446035138));

		if (closedCallback != null)
		{
			window.Closing += delegate (object senderObj, CancelEventArgs e)
			  {
				  Window closingWindow = senderObj as Window;
				  // A button click sets DialogResult before Close, so this runs closedCallback
				  // only for other ways of closing the window. It also needs the sender to be a
				  // Window.
				  if (closingWindow != null && !closingWindow.DialogResult.HasValue)
				  {
					  closedCallback();
				  }
			  };
		}

		return window;
	}

	public static void ShowMessageBox(string headerText, string bodyText, MessageBoxCommands.MessageBoxIcon iconType, Action closedCallback, ButtonSpec[] buttons)
	{
		ShowMessageBox(string.Empty, headerText, bodyText, iconType, closedCallback, buttons);
	}

	public static void ShowMessageBox(string windowName, string headerText, string bodyText, MessageBoxCommands.MessageBoxIcon iconType, Action closedCallback, ButtonSpec[] buttons)
	{
		MessageBoxHost.ShowMessageBox(windowName, headerText, bodyText, iconType, MessageBoxHost.defaultWidth, MessageBoxHost.defaultHeight, closedCallback, buttons);
	}

	/// <summary>
	/// Returns Yes or No for the button pressed, or null if the window was closed without a button.
	/// The value is read as soon as ShowMessageBox returns, so it shows only the callbacks that
	/// have run by then.
	/// </summary>
	public static ButtonChoice? ShowDialog(string windowName, string headerText, string bodyText)
	{
		ButtonChoice? result = null;
		MessageBoxHost.ShowMessageBox(windowName, headerText, bodyText, MessageBoxCommands.MessageBoxIcon.Question, delegate
		{
			result = null;
		}, new ButtonSpec[]
		{
			new ButtonSpec
			{
				buttonType = MessageBoxCommands.MessageBoxButtonType.Primary,
				callback = delegate
				{
					result = ButtonChoice.Yes;
				},
				text = MessageBoxHost.localize(ResourceStrings.hws(446035175), new object[0])
			},
			new ButtonSpec
			{
				buttonType = MessageBoxCommands.MessageBoxButtonType.Neutral,
				callback = delegate
				{
					result = ButtonChoice.No;
				},
				text = MessageBoxHost.localize(ResourceStrings.hws(446035182), new object[0])
			}
		});
		return result;
	}

	public static void ShowMessageBox(string windowName, string headerText, string bodyText, MessageBoxCommands.MessageBoxIcon iconType, int width, int height, Action closedCallback, ButtonSpec[] buttons)
	{
		MessageBoxHost.uiInvoker(delegate
		{
			IDialogWindow win = MessageBoxHost.CreateWindow(windowName, width, height, closedCallback);

			MessageBoxCommands messageBoxCommands = new MessageBoxCommands();

			Dictionary<int, Action> dictionary = new Dictionary<int, Action>();
			List<MessageBoxCommands.MessageBoxComponentButtonInfo> list = new List<MessageBoxCommands.MessageBoxComponentButtonInfo>();
			// IDs follow the array order starting at 1; for example, three buttons get 1, 2 and 3.
			// A null buttons array throws inside the invoked delegate.
			int num = 1;

			foreach (ButtonSpec messageBoxButtonOption in buttons)
			{
				list.Add(new MessageBoxCommands.MessageBoxComponentButtonInfo
				{
					ButtonID = num,
					ButtonText = messageBoxButtonOption.text,
					ButtonType = messageBoxButtonOption.buttonType
				});
				// A null callback is allowed; the click handler skips it.
				dictionary.Add(num, messageBoxButtonOption.callback);
				num++;
			}

			messageBoxCommands.MessageBoxInfo = new MessageBoxCommands.MessageBoxComponentInfo
			{
				MessageBoxButtonInfos = list,
				MessageBoxHeaderText = headerText,
				MessageBoxBodyText = bodyText,
				MessageBoxIconType = iconType
			};
			// Clicks go back through uiInvoker. DialogResult is set before Close so that the
			// Closing handler does not also fire closedCallback. The button's own action runs
			// after the window has closed.
			messageBoxCommands.OnMessageBoxButtonClickAction = delegate (int id)
			{
				MessageBoxHost.uiInvoker(delegate
				{
					win.DialogResult = true;
					win.Close();
					Action action = dictionary[id];
					if (action != null)
					{
						action();
					}
				});
			};

			win.GetContext().der<MessageBoxCommands>(messageBoxCommands);
			win.ShowDialog2();
		});
	}

	/// <summary>
	/// Describes one button: its label, style and click action. The callback may be null.
	/// </summary>
	public sealed class ButtonSpec
	{
		public string text;

		public MessageBoxCommands.MessageBoxButtonType buttonType;

		public Action callback;
	}
}
