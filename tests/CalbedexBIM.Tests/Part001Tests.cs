using System.Linq;
using Xunit;

namespace CalbedexBIM.Tests
{
    public class Part001Tests
    {
        // The box export names each sheet, and each sheet's entry in the list of files it sends the
        // box, by the name format that the wizard's sheet page saves in the session
        // (UploadSession.Version = the page's NameFormatIndex): name, number, number and name, or
        // name and number, joined by the separator the page shows. A sheet without a number, or a
        // format the page does not offer, keeps its name. (ModelExporter's callers are private and
        // behind the wizard and the box: the rule is run through its own class.)
        [Fact]
        public void A_sheets_box_name_follows_the_name_format_chosen_on_the_sheet_page()
        {
            string separator = ResourceStrings.hws(445988216);

            Assert.Equal(new[] { "Plan", "A1", "A1" + separator + "Plan", "Plan" + separator + "A1", "Plan" },
                new[] { 0, 1, 2, 3, 4 }.Select(format => StringHelpers.ComposeLabel("Plan", "A1", format)));
            Assert.Equal("Plan", StringHelpers.ComposeLabel("Plan", null, 1));
        }

        // Waiting on a task that fails (TaskWaitExtensions.WaitSynchronously) throws on the
        // calling thread and leaves that thread's synchronization context as it was.
        [Fact]
        public void Waiting_on_a_failed_task_keeps_the_callers_synchronization_context()
        {
            var previous = System.Threading.SynchronizationContext.Current;
            var context = new System.Threading.SynchronizationContext();
            System.Threading.SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                Assert.Throws<System.AggregateException>(() => System.Threading.Tasks.Task.FromException(new System.InvalidOperationException()).WaitSynchronously());
                Assert.Same(context, System.Threading.SynchronizationContext.Current);
                Assert.Throws<System.AggregateException>(() => System.Threading.Tasks.Task.FromException<int>(new System.InvalidOperationException()).WaitSynchronously());
                Assert.Same(context, System.Threading.SynchronizationContext.Current);
            }
            finally
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(previous);
            }
        }
    }
}
