using System.Collections.Generic;
using ResourceBrowser.Models;
using ResourceBrowser.Views;
using Xunit;

namespace ResourceBrowser.Tests
{
    // BrowseFactory.Create and the views need WPF (not in Mono); the panel commands do not.
    public class PanelTests
    {
        class Handler : IBrowseHandler
        {
            public List<string> Calls = new List<string>();
            public void Close() { Calls.Add("close"); }
            public void Previous(ResourceFileModel current) { Calls.Add("previous " + current.Number); }
            public void Next(ResourceFileModel current) { Calls.Add("next " + current.Number); }
        }

        [Fact]
        public void PanelCommands_ReachTheHandlerWithTheCurrentFile()
        {
            var handler = new Handler();
            var model = new AudioViewModel(handler);
            model.ResourceFile = new ResourceFileModel { FileType = ResourceFileTypes.Music, Number = 2 };

            model.PreviousCommand.Execute(null);
            model.NextCommand.Execute(null);
            model.CloseCommand.Execute(null);

            Assert.Equal(new[] { "previous 2", "next 2", "close" }, handler.Calls);
        }
    }
}
