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

/// <summary>
/// Collection that subscribes to PropertyChanged on every item it holds and relays each change
/// through ItemPropertyChanged, tagged with the sending item and the property name.
/// </summary>
public sealed class NotifyingCollection<T> :
    ObservableCollection<T>
    where T : INotifyPropertyChanged
{
    public ProgressHandler ItemPropertyChanged;

    public EventHandler Cleared;

    public NotifyingCollection(List<T> items)
    {
        // Items go through Add so each one is hooked by OnCollectionChanged; an empty list gives
        // an empty collection.
        foreach (T item in items)
        {
            Add(item);
        }
    }

    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs a)
    {
        // Base handlers run first, then item subscriptions are updated; a Replace carries both
        // NewItems and OldItems, so the incoming item is hooked and the outgoing one unhooked.
        base.OnCollectionChanged(a);
        if (a.NewItems != null)
        {
            foreach (INotifyPropertyChanged item in a.NewItems)
            {
                item.PropertyChanged += new PropertyChangedEventHandler(OnItemPropertyChanged);
            }
        }
        if (a.OldItems != null)
        {
            foreach (INotifyPropertyChanged item in a.OldItems)
            {
                // Unsubscribing with a new delegate instance works because delegate removal
                // matches on target and method, not on reference.
                item.PropertyChanged -= new PropertyChangedEventHandler(OnItemPropertyChanged);
            }
        }
    }

    private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs args)
    {
        if (ItemPropertyChanged != null)
        {
            ItemPropertyChanged(this, new TaggedValue2(sender, args.PropertyName));
        }
    }

    /// <summary>
    /// Clear raises Reset with no OldItems, so OnCollectionChanged cannot unhook the items; they
    /// are unhooked here instead, before the base clears the list.
    /// </summary>
    protected override void ClearItems()
    {
        foreach (T item in this.Items)
        {
            ((INotifyPropertyChanged)item).PropertyChanged -= new PropertyChangedEventHandler(OnItemPropertyChanged);
        }
        // Cleared fires while the items are still present, so listeners can still read what is
        // about to be removed.
        if (this.Cleared != null)
        {
            this.Cleared(this, EventArgs.Empty);
        }
        base.ClearItems();
    }
}

internal abstract class TypeDescriptorBase
{
    private readonly Type targetType;

    public abstract TypeKind CreateDescriptor();

    public abstract string Name
    {
        get;
    }

    protected TypeDescriptorBase(Type targetType)
    {
        this.targetType = targetType;
    }

    public Type GetTargetType()
    {
        return targetType;
    }

    public string GetFullName()
    {
        return GetTargetType().FullName;
    }
}

/// <summary>
/// Maps a key to a sequential id kept in the low 24 bits, with the top 8 bits reserved for flags.
/// </summary>
[ComVisible(false)]
public sealed class ObjectIdMap
{
    private Dictionary<int, int> ids = new Dictionary<int, int>();

    private int nextId = 1;

    public ObjectIdMap()
    {
    }

    public int Count()
    {
        return ids.Count;
    }

    /// <summary>
    /// Takes the largest id with the flag byte masked off; throws on an empty map, because Max has
    /// no elements to compare.
    /// </summary>
    public int MaxValue()
    {
        return ids.Values.Max(value => value & 16777215);
    }

    /// <summary>
    /// When raw is false the flag byte is stripped, so 0x05000007 comes back as 7.
    /// </summary>
    public bool TryGetMasked(int key, out int value, bool raw)
    {
        if (ids.TryGetValue(key, out value))
        {
            if (!raw)
            {
                value = value & 16777215;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Registering the same key again returns its existing id and does not advance the counter; ids
    /// start at 1 and follow insertion order.
    /// </summary>
    public int Register(int key, bool raw)
    {
        if (!ids.ContainsKey(key))
        {
            int flags = 0;
            int id = nextId;
            nextId = id + 1;
            // With flags at zero this stores the bare id; past 16777215 ids wrap into the low 24
            // bits and can repeat.
            ids[key] = id & 16777215 | flags << 24;
        }
        if (raw)
        {
            return ids[key];
        }
        return ids[key] & 16777215;
    }
}

public sealed class ExportTile :
    ExportResult
{
    public readonly byte[] Payload;

    public string Label;

    public BoundingBoxUV Bounds;

    public List<ViewInfoSource.ElementHolder> Elements = new List<ViewInfoSource.ElementHolder>();

    public ExportTile(string name, string id, BoundingBoxUV bounds, XYZ origin, XYZ rightDirection, XYZ upDirection, double? scale, byte[] payload, string label) : base(name, id, bounds, origin, rightDirection, upDirection, scale)
    {
        Payload = payload;
        Label = label;
        klg = StringTable.cxg(-417520575);
        klb = true;
    }

    /// <summary>
    /// Converts a model point in feet to metres, reorders the axes to (Y, Z, X), moves it relative
    /// to the holder's bmy, then projects it onto bmz and bna. Dividing by each axis's squared
    /// length gives coordinates in units of those axes, so they need not be unit vectors.
    /// </summary>
    public Point2D2 ToUv(XYZ point, ViewInfoSource.ElementHolder holder)
    {
        XYZ e = UnitConverter.FeetToMetres(point);
        e = new XYZ(e.Y, e.Z, e.X);
        e -= holder.bmy;
        return new Point2D2(holder.bmz.DotProduct(e) / holder.bmz.DotProduct(holder.bmz), holder.bna.DotProduct(e) / holder.bna.DotProduct(holder.bna));
    }

    public override XElement ToXml(Point3D offset)
    {
        XElement element = base.ToXml(offset);
        element.SetAttributeValue((XName)StringTable.cxg(-417520555), (object)StringTable.cxg(-417520219));
        element.SetAttributeValue((XName)StringTable.cxg(-417520194), (object)TextSanitizer.ApplyReplacements(Label, StringTable.cxg(-417501159)));
        // Each holder writes its own child element, and all of them share the tile's Payload and
        // the same offset.
        foreach (ViewInfoSource.ElementHolder holder in Elements)
        {
            element.Add((object)holder.bnc(Payload, offset));
        }
        return element;
    }
}

internal sealed class LogWorker
{
    private CancellationToken cancellationToken;

    private BlockingCollection<WebView.RpcRequest> queue;

    private Action<string> log;

    private Action<string, Exception> logError;

    public LogWorker(CancellationToken cancellationToken, BlockingCollection<WebView.RpcRequest> queue, Action<string> log, Action<string, Exception> logError)
    {
        this.cancellationToken = cancellationToken;
        this.queue = queue;
        this.log = log;
        this.logError = logError;
    }

    /// <summary>
    /// Consumer loop for the request queue; it runs until the token is cancelled or the queue's
    /// Take throws OperationCanceledException.
    /// </summary>
    public void Run()
    {
        Thread.CurrentThread.Name = StringTable.cxg(-417487597);
        while (true)
        {
            try
            {
                WebView.RpcRequest request = queue.Take(cancellationToken);
                // Take can return an item just as cancellation arrives; the check stops the loop
                // without logging that item.
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }
                // MaxDepth 128 caps how deep serialization goes into the request body; deeper data
                // throws, and the general catch below logs it so the loop keeps running.
                string json = JsonConvert.SerializeObject((object)request.glo, new JsonSerializerSettings()
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver(), MaxDepth = 128
                });
                string methodName = TypeScriptNameHelper.ToCamelCaseName(request.gln.Name, true);
                // The log line is built from eleven pieces: fixed text between the request fields,
                // the camel-cased method name, the JSON body and one of two texts picked by glp.
                string[] parts = new string[11];
                parts[0] = StringTable.cxg(-417487503);
                parts[1] = request.gll;
                parts[2] = StringTable.cxg(-417487186);
                parts[3] = request.glm;
                parts[4] = StringTable.cxg(-417510832);
                parts[5] = methodName;
                parts[6] = StringTable.cxg(-417487173);
                parts[7] = json;
                parts[8] = StringTable.cxg(-417487230);
                if (request.glp)
                {
                    parts[9] = StringTable.cxg(-417498080);
                }
                else
                {
                    parts[9] = StringTable.cxg(-417498059);
                }
                parts[10] = StringTable.cxg(-417500218);
                log(string.Concat(parts));
            }
            catch (OperationCanceledException)
            {
                break;
            }
            catch (Exception ex)
            {
                logError(StringTable.cxg(-417487212), ex);
            }
        }
    }
}

internal sealed class PluginWebFileValidator :
    AbstractValidator<PluginWeb_File>
{
    public PluginWebFileValidator()
    {
        RuleFor(file => file.FolderID).NotNull();
    }
}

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

    public static void Show(string headerText, string bodyText, MessageBoxCommands.MessageBoxIconKind iconType, Action closeAction, MessageBoxButton2[] buttons)
    {
        Show(string.Empty, headerText, bodyText, iconType, closeAction, buttons);
    }

    public static void Show(string title, string headerText, string bodyText, MessageBoxCommands.MessageBoxIconKind iconType, Action closeAction, MessageBoxButton2[] buttons)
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
        MessageBoxButton2[] buttons = new MessageBoxButton2[2];
        buttons[0] = new MessageBoxButton2()
        {
            ButtonType = MessageBoxCommands.MessageBoxButtonType.Primary,
            Callback = () => result = DialogAnswer.Yes,
            ButtonText = formatter.Invoke(StringTable.cxg(-417485427), new object[0])
        };
        buttons[1] = new MessageBoxButton2()
        {
            ButtonType = MessageBoxCommands.MessageBoxButtonType.Secondary,
            Callback = () => result = DialogAnswer.No,
            ButtonText = formatter.Invoke(StringTable.cxg(-417485436), new object[0])
        };
        Show(title, headerText, bodyText, MessageBoxCommands.MessageBoxIconKind.Question, () => result = null, buttons);
        return result;
    }

    public static void ShowWithSize(string title, string headerText, string bodyText, MessageBoxCommands.MessageBoxIconKind iconType, int width, int height, Action closeAction, MessageBoxButton2[] buttons)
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
            foreach (MessageBoxButton2 button in buttons)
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

    public sealed class MessageBoxButton2
    {
        public string ButtonText;

        public MessageBoxCommands.MessageBoxButtonType ButtonType;

        public Action Callback;
    }
}
