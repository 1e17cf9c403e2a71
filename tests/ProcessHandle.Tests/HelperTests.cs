using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ProcessService.Interfaces;
using ProcessService.Models;
using TeacherWinlogin;
using Xunit;

namespace ProcessHandle.Tests
{
    public class HelperTests
    {
        private class Calls : IPptHandelCallBack, IWpsWordConvertCallback
        {
            public readonly BlockingCollection<object[]> Received = new BlockingCollection<object[]>();

            public void OnSlideSelectionChanged(Guid childID, int id, int number) { Received.Add(new object[] { "slide", childID, id, number }); }
            public void OnSlideShowEnd(Guid childID, int id) { Received.Add(new object[] { "end", childID, id }); }
            public void StartResult(Guid id, PptReturnModel pptReturn) { Received.Add(new object[] { "start", id, pptReturn }); }
            public void QueryResult(Guid id, List<PptQueryModel> pptReturn) { Received.Add(new object[] { "query", id, pptReturn }); }
            public void OnPptError(bool isWps, string msg) { Received.Add(new object[] { "error", isWps, msg }); }
            public void OnConverting(ConvertProgressModel model) { Received.Add(new object[] { "converting", model }); }

            public object[] Next()
            {
                object[] call;
                Assert.True(Received.TryTake(out call, 10000), "no call back");
                return call;
            }
        }

        [Fact]
        public void HeartBeatAnswersOnlyTheMainProgramThatStartedTheHelper()
        {
            Guid childID = Guid.NewGuid(), mainID = Guid.NewGuid();
            var service = new WinloginService(childID, mainID);

            Assert.Equal(childID, service.HeartBeat(mainID));
            Assert.Equal(Guid.Empty, service.HeartBeat(Guid.NewGuid()));
        }

        /// <summary>
        /// No WPS here, so the job fails; it must still end with a report under its own id.
        /// </summary>
        [Fact]
        public void ConvertJobEndsWithAReportUnderItsId()
        {
            var calls = new Calls();
            var id = Guid.NewGuid();
            new WpsWordConvertService(calls).Start(id, "a.docx", "a.pdf");

            var model = (ConvertProgressModel)calls.Next()[1];
            Assert.Equal(id, model.ID);
            Assert.True(model.IsEnd);
            Assert.False(model.Success);
        }

        /// <summary>
        /// No PowerPoint here: the start is answered with the error and an empty result under the
        /// request's id, and a query lists nothing.
        /// </summary>
        [Fact]
        public void SlideShowStartAndQueryAnswerUnderTheRequestId()
        {
            var calls = new Calls();
            var service = new PptHandelService(Guid.NewGuid(), calls);
            var startID = Guid.NewGuid();
            service.Start(startID, false, "/nowhere/a.pptx", "/tmp");

            var error = calls.Next();
            Assert.Equal(new object[] { "error", false }, error.Take(2));
            Assert.Equal(new object[] { "start", startID, null }, calls.Next());

            var queryID = Guid.NewGuid();
            service.Query(queryID);
            var query = calls.Next();
            Assert.Equal(new object[] { "query", queryID }, query.Take(2));
            Assert.Empty((List<PptQueryModel>)query[2]);
        }
    }
}
