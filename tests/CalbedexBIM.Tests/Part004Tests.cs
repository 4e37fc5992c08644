using System.Collections.Generic;
using System.IO;
using Xunit;

namespace CalbedexBIM.Tests
{
    public class Part004Tests
    {
        // The shared page commands as ViewHostManager gives them to each web view: with the
        // ClientServiceHandler that the view's window fills in.
        [Fact]
        public void Shared_web_view_commands_hand_the_page_s_close_and_height_to_the_progress_reporter()
        {
            var reporter = new ClientServiceHandler();
            bool closed = false;
            double height = 0;
            reporter.CloseCallback = () => closed = true;
            reporter.ProgressCallback = pixels => height = pixels;
            var commands = new TalbeZa.SharedCommands.WebViewSharedCommands { WebViewSharedCommandsBehaviour = reporter };

            commands.WebViewWindowDialogHeightUpdated(480);
            commands.CloseProgram();

            Assert.Equal(480, height);
            Assert.True(closed);
        }
    }
}
