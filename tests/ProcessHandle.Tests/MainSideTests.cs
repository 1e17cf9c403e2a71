using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using ProcessHandle;
using ProcessService.Models;
using Xunit;

namespace ProcessHandle.Tests
{
    public class MainSideTests
    {
        /// <summary>
        /// The helper is unreachable here, so Start first waits out the helper start (5 s), then
        /// sends the job and waits 5 s for its end report; interim reports of the job must keep it
        /// waiting past that, reports of other jobs must not end it.
        /// </summary>
        [Fact]
        public async Task ConversionWaitsThroughProgressReportsAndReturnsTheEndResult()
        {
            var convert = new OfficePptConvert(new WinloginHandle());
            var idField = typeof(OfficePptConvert).GetField("convertID", BindingFlags.NonPublic | BindingFlags.Instance);
            var start = Task.Run(() => convert.Start("a.pptx", "out", "{0}.jpg"));

            Guid id = Guid.Empty;
            for (int i = 0; i < 200 && id == Guid.Empty; i++)
            {
                Thread.Sleep(100);
                id = (Guid)idField.GetValue(convert);
            }
            Assert.NotEqual(Guid.Empty, id);

            for (int i = 0; i < 7; i++)
            {
                Thread.Sleep(1000);
                convert.OnConverting(new ConvertProgressModel() { ID = id });
            }
            convert.OnConverting(new ConvertProgressModel() { ID = Guid.NewGuid(), IsEnd = true, Success = false });
            Assert.False(start.IsCompleted);

            convert.OnConverting(new ConvertProgressModel() { ID = id, IsEnd = true, Success = true });
            Assert.Same(start, await Task.WhenAny(start, Task.Delay(2000)));
            Assert.True(await start);
        }
    }
}
