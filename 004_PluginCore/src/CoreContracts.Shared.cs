using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;

internal enum TypeKind
{
    Class = 0,
    Enum = 1,
}

public delegate void CompletionHandler();

internal interface IValueHolder
{
    object GetValue();
    void SetValue(object value);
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

[ComVisible(false)]
public abstract class CommandModuleBase
{
    public abstract string CommandsNamespace { get; }
}
