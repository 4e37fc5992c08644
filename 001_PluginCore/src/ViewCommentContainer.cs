/*
 * Passes one request from any thread into Revit's API context. RaiseRequest stores the request
 * under a lock and raises the external event. Revit later calls Execute, which takes and clears
 * the request and then runs HandleRequest outside the lock.
 */
using System.Threading;

internal sealed partial class ViewCommentContainer
{
    public abstract class ExternalEventDispatcher<T> : Autodesk.Revit.UI.IExternalEventHandler
    {
        private object _syncRoot;

        private T _pendingRequest;

        private Autodesk.Revit.UI.ExternalEvent _externalEvent;

        public ExternalEventDispatcher()
        {
            _externalEvent = Autodesk.Revit.UI.ExternalEvent.Create(this);
            _syncRoot = new object();
        }

        public void Execute(Autodesk.Revit.UI.UIApplication application)
        {
            object syncRoot = _syncRoot;
            bool lockTaken = false;
            T request;
            try
            {
                Monitor.Enter(syncRoot, ref lockTaken);
                request = _pendingRequest;
                // Because the slot is cleared, a second Execute without a new request passes
                // default(T).
                _pendingRequest = default(T);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(syncRoot);
                }
            }
            HandleRequest(application, request);
        }

        public string GetName()
        {
            return GetType().Name;
        }

        public Autodesk.Revit.UI.ExternalEventRequest RaiseRequest(T request)
        {
            object syncRoot = _syncRoot;
            bool lockTaken = false;
            try
            {
                Monitor.Enter(syncRoot, ref lockTaken);
                // Only one request is held, so raising again before Execute replaces the earlier
                // one.
                _pendingRequest = request;
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(syncRoot);
                }
            }
            // The returned value reports Revit's answer to the raise.
            return _externalEvent.Raise();
        }

        public abstract void HandleRequest(Autodesk.Revit.UI.UIApplication application, T request);
    }
}
