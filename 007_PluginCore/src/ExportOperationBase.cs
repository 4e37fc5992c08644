/*
 * Base class for running one CAD export inside a plugin context and reporting the result back
 * through that context. StartExport first checks the context, the active document, the exporter
 * and the subclass preconditions; only if all pass does it hook the context's request and
 * execution events and then call context.Run. Each execution is guarded by the exporting flag,
 * runs the subclass's begin check and ExecuteExport, turns any exception into a failed result, and
 * sends that result through the context before the completion hook runs. The private events are
 * reached only through the Add and Remove wrappers and the exporter subscriptions.
 */
using PluginCore.Upload.RPC.Models;
using System;

/// <summary>
///     导出操作基础类
/// </summary>
internal abstract partial class ExportOperationBase<T> where T : UploadSession
{
    /// <summary>
    ///     导出器
    /// </summary>
    private readonly CadExportBase exporter;

    /// <summary>
    ///     插件上下文
    /// </summary>
    private readonly PluginContext context;

    /// <summary>
    /// True only between a successful TryBeginExport and the point where the result has been sent;
    /// while set, further execution requests are logged and ignored.
    /// </summary>
    private bool exporting;

    /// <summary>
    /// Raised by HandlerExportStartNtf, which StartExport attaches to the context's
    /// export-requested event.
    /// </summary>
    private event EventHandler<EventArgs> ExportStarted;

    /// <summary>
    /// StartExport adds context.HandleExportFinished here; the exporter's Prepared event forwards
    /// into it once SubscribeExporterEvents has run.
    /// </summary>
    private event EventHandler<EventArgs> ExportFinished;

    /// <summary>
    ///     基础构造
    /// </summary>
    /// <param name="_context">插件上下文</param>
    /// <param name="_exporter">导出器</param>
    protected ExportOperationBase(PluginContext _context, CadExportBase _exporter)
    {
        context = _context;
        exporter = _exporter;
    }

    /// <summary>
    ///     子类复写前置条件检查
    /// </summary>
    /// <param name="tips">检查提示</param>
    /// <returns></returns>
    protected abstract bool TryCheckPreconditions( out string tips );

    /// <summary>
    /// The Add and Remove methods are the only outside access to the two private events.
    /// </summary>
    public void AddExportStarted( EventHandler<EventArgs> handler )
    {
        ExportStarted += handler;
    }

    public void RemoveExportStarted( EventHandler<EventArgs> handler )
    {
        ExportStarted -= handler;
    }

    public void AddExportFinished( EventHandler<EventArgs> handler )
    {
        ExportFinished += handler;
    }

    public void RemoveExportFinished( EventHandler<EventArgs> handler )
    {
        ExportFinished -= handler;
    }

    /// <summary>
    ///     开始导出
    /// </summary>
    public void StartExport()
    {
        // On a failed check the reason is logged and nothing is subscribed, so context.Run is
        // never reached.
        if (! TryValidateState( out string tips))
        {
            Logger.GetInstance().Log( ResourceDecoder.GetString( 1125844890 ) + tips + ResourceDecoder.GetString( 1125806985 ), null, false, true );
            return;
        }

        OnExportStarting();

        // Handlers are attached before context.Run so they are in place when the context starts
        // raising events.
        context.AddExportRequested( new EventHandler( HandlerExportStartNtf ) );
        context.AddExportExecuting( new EventHandler( ( sender, e ) =>
        {
            if( exporting )
            {
                Logger.GetInstance().Log( ResourceDecoder.GetString( 1125844899 ), null, false, false );
                return;
            }

            // The flag takes the begin check's result, so a failed check leaves it false and the
            // next request can try again.
            exporting = TryBeginExport( out string message );
            if( ! exporting )
            {
                Logger.GetInstance().Log( ResourceDecoder.GetString( 1125844848 ) + message + ResourceDecoder.GetString( 1125806985 ), null, false, false );
                return;
            }

            PluginWeb_ExportResult result;
            try
            {
                result = ExecuteExport();
            }
            catch( Exception ex )
            {
                Logger.GetInstance().Log( ResourceDecoder.GetString( 1125844742 ) + ex.Message, ex, false, true );
                result = PluginWeb_ExportResult.Failed( ExportStatus.FAILED, MessageCatalog.GetText( ResourceDecoder.GetString( 1125779705 ) ), string.Empty, false, string.Empty );
            }

            // The result is sent and the flag cleared before OnExportCompleted, so an override
            // already sees exporting as false.
            context.SendExportResult( result, Dispatch.DispatchTarget.Static );
            exporting = false;
            OnExportCompleted( result );
        } ) );

        AddExportFinished( new EventHandler<EventArgs>( context.HandleExportFinished ) );
        context.Run();
    }

    /// <summary>
    ///     子类复写导出开始
    /// </summary>
    protected virtual void OnExportStarting()
    {
        Logger.GetInstance().Log( "订阅事件中...", null, false, true );
    }

    /// <summary>
    ///     子类复写验证
    /// </summary>
    /// <param name="tips">验证提示</param>
    /// <returns></returns>
    protected virtual bool TryBeginExport( out string tips )
    {
        Logger.GetInstance().Log( "正在统一对数据进行验证...", null, false, true );
        // The default check always succeeds; subclasses override it to reject an export before
        // ExecuteExport runs.
        tips = "验证成功!";
        return true;
    }

    /// <summary>
    ///     子类复写导出结束
    /// </summary>
    /// <param name="result">导出结果</param>
    protected virtual void OnExportCompleted( PluginWeb_ExportResult result )
    {
        // result is read null-safely, so a null result logs an empty status instead of throwing.
        Logger.GetInstance().Log( string.Format( "上传结束，状态为{0}", result?.Status ), null, false, true );
    }

    /// <summary>
    ///     子类复写导出失败
    /// </summary>
    /// <param name="result">导出结果</param>
    protected virtual void OnExportFailed( PluginWeb_ExportResult result )
    {
        Logger.GetInstance().Log( string.Format( ResourceDecoder.GetString( 1125844420 ), result?.Status, result?.Message ), null, false, true );
        exporter.SetCancelled( false );
    }

    /// <summary>
    ///     订阅导出器事件
    /// </summary>
    private void SubscribeExporterEvents()
    {
        exporter.AddResultReady( new EventHandler<ExportResultEventArgs>( HandlerResultReadyNtf ) );
        exporter.AddPrepared( new EventHandler<EventArgs>( ( sender, e ) => ExportFinished?.Invoke( sender, e ) ) );
        AddExportStarted( new EventHandler<EventArgs>( exporter.OnCancelRequested ) );
    }

    /// <summary>
    ///     取消订阅导出器事件
    /// </summary>
    private void UnsubscribeExporterEvents()
    {
        // Removal works because delegates built over the same method and target compare equal.
        exporter.RemoveResultReady( new EventHandler<ExportResultEventArgs>( HandlerResultReadyNtf ) );
        RemoveExportStarted( new EventHandler<EventArgs>( exporter.OnCancelRequested ) );
    }

    /// <summary>
    ///     导出结果就绪
    /// </summary>
    /// <param name="sender">传值对象</param>
    /// <param name="e">传值参数</param>
    private void HandlerResultReadyNtf( object sender, EventArgs e )
    {
        if( context == null ) return;

        // The cast requires e to be an ExportResultEventArgs; any other type throws
        // InvalidCastException.
        PluginWeb_ExportResult result = ( (ExportResultEventArgs)e ).GetResult();
        context.SendExportResult( result, Dispatch.DispatchTarget.Static );
    }

    /// <summary>
    ///     导出开始
    /// </summary>
    /// <param name="sender">传值对象</param>
    /// <param name="e">传值参数</param>
    private void HandlerExportStartNtf( object sender, EventArgs e )
    {
        ExportStarted?.Invoke( sender, e );
    }

    /// <summary>
    ///     检查上下文、文档与导出器
    /// </summary>
    /// <param name="tips">检查提示</param>
    /// <returns></returns>
    private bool TryValidateState( out string tips )
    {
        // Checks run in order and the first failure sets tips and returns, so the subclass
        // preconditions run only with a context, an active document and an exporter present.
        if( context == null )
        {
            tips = ResourceDecoder.GetString( 1125844357 );
            return false;
        }

        if( context.GetActiveDocument() == null )
        {
            tips = ResourceDecoder.GetString( 1125844401 );
            return false;
        }

        if( exporter == null )
        {
            tips = ResourceDecoder.GetString( 1125844397 );
            return false;
        }

        return TryCheckPreconditions( out tips );
    }
}
