// Stand-in for the host's external events: work that a modeless window or a pane hands to Revit,
// which runs the handler later on its own API thread. Here Raise queues the event and
// ExecutePending runs the queued handlers, as the host's idle loop does.
using System.Collections.Generic;

namespace Autodesk.Revit.UI
{
    public enum ExternalEventRequest { Accepted = 0, Pending = 1, Denied = 2, TimedOut = 3 }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public class ExternalEvent
    {
        private static readonly List<ExternalEvent> Queue = new List<ExternalEvent>();
        private readonly IExternalEventHandler _handler;

        private ExternalEvent(IExternalEventHandler handler) { _handler = handler; }

        public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent(handler);

        public bool IsPending { get { lock (Queue) return Queue.Contains(this); } }

        /// <summary>Queues the event once; raising it again before it runs is answered Pending.</summary>
        public ExternalEventRequest Raise()
        {
            lock (Queue)
            {
                if (Queue.Contains(this)) return ExternalEventRequest.Pending;
                Queue.Add(this);
                return ExternalEventRequest.Accepted;
            }
        }

        /// <summary>Runs the handlers of the queued events in the order they were raised.</summary>
        public static void ExecutePending(UIApplication app)
        {
            List<ExternalEvent> due;
            lock (Queue) { due = new List<ExternalEvent>(Queue); Queue.Clear(); }
            foreach (var e in due) e._handler.Execute(app);
        }
    }
}
