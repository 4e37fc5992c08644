using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;

internal enum TypeKind
{
    Class = 0,
    Enum = 1,
}

internal interface ITypedEnumerable<T> : IResultProvider
{
    ITypedEnumerator<T> GetEnumerator();
}

internal interface IBasicEnumerator
{
    bool MoveNext();
    object Current();
    void Reset();
}

internal interface ITypedEnumerator<T> : IBasicEnumerator, IReleasable
{
    /// <summary>
    /// Current is redeclared with new, so it hides the object-returning Current of
    /// IBasicEnumerator.
    /// </summary>
    new T Current();
}

internal interface IReleasable
{
    void Release();
}

/// <summary>
/// Weights come as a float array beside the object arguments.
/// </summary>
internal delegate object ParameterInvoker(ParameterContext context, object[] arguments, float[] weights);

public delegate void CompletionHandler();

/// <summary>
/// The self-referencing constraint ties T to its own persistable type, and new() lets ObjectFactory
/// create instances of it.
/// </summary>
internal interface IPersistable<T> where T : class, IPersistable<T>, new()
{
    void Save(ObjectFactory factory);
    void Load(ObjectFactory factory);
}

internal abstract class ObjectFactory
{
    public abstract void Register<T>(IValueHolder holder) where T : class, IPersistable<T>, new();
    public abstract T Create<T>() where T : class, IPersistable<T>, new();
    public abstract void Update<T>(ref T item) where T : class, IPersistable<T>, new();
}

internal interface IValueHolder
{
    object GetValue();
    void SetValue(object value);
}

internal interface IDataConverter<T>
{
    string Serialize(T value);
    T Deserialize(object value);
}

internal interface IAsyncProvider<T>
{
    Task<T> GetAsync();
}

internal interface ICommitHandler<TItem, TResult>
{
    void Commit(TItem item);
    bool CanCommit(TItem item);
    TResult Initialize();
}

internal interface INamedItem
{
    string GetName();
    void SetName(string name);
}

internal interface IAttachmentHandler
{
    void Attach(XmlExportable item);
    void SetLabel(string label);
}

[ComVisible(false)]
public abstract class CommandModuleBase
{
    public abstract string CommandsNamespace { get; }
}

[ComVisible(false)]
public interface IProgressReporter
{
    string GetLabel();
    int? GetCount();
    void Reset();
    void SetProgress(double value);
}

[ComVisible(false)]
public interface IDialogWindow
{
    string Title { get; set; }
    double MinHeight { get; set; }
    SizeToContent SizeToContent { get; set; }
    double Width { get; set; }
    event CancelEventHandler Closing;
    bool? ShowDialog();
    bool? DialogResult { get; set; }
    void Close();
    DialogViewModel GetDataContext();
}
