/*
 * Base for dialog windows tied to a plugin context and its content: Run first hands the content to
 * the subclass hook, then registers the window and content with the context's den object and hooks
 * its Closed event there.
 */
using System;
using System.Threading;
using PririLor.Ui;

internal abstract class DialogWindowBase : WindowBase
{
    private readonly PluginContext context;
    private readonly DialogContent content;
    public bool IsEnabled;
    private readonly string windowName;

    protected DialogWindowBase(PluginContext icbApplication, DialogContent iaRequestHandler, int maxPoolSize, int minPoolSize)
        : base(iaRequestHandler, maxPoolSize, minPoolSize)
    {
        this.context = icbApplication;
        this.content = iaRequestHandler;
    }

    public abstract void __nab8f0f5c89ce0bebe305201f(DialogContent iaRequestHandler);

    private void Attach()
    {
        Closed += context.den().fat;
        context.den().faq(content);
        context.den().fao(this);
    }

    public virtual void Run()
    {
        __nab8f0f5c89ce0bebe305201f(content);
        // An STA thread calls Attach directly; any other thread sends it to the UI thread through
        // UiDispatcher.
        if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
            Attach();
        else
            UiDispatcher.SendToUi(new Action(Attach), null);
    }

    protected override string __n5e928704acceb4ce5993268c => windowName;
}
