using System.Collections.Generic;
using System.IO;
using TxtDBUtility;
using Xunit;

namespace HttpCommon.Tests
{
    public class NoteInfo
    {
        public string Name { get; set; }
        public int Count { get; set; }
    }

    public class TxtDBTests
    {
        [Fact]
        public void JsonArwDaoWritesAndReadsBackOneRecordPerLine()
        {
            var dao = new JsonArwDao<NoteInfo>();
            Assert.Equal("Note.txt", Path.GetFileName(dao.FileFullName));
            try
            {
                dao.WriteAll(new List<NoteInfo> { new NoteInfo { Name = "语文", Count = 2 }, null, new NoteInfo { Name = "b", Count = 3 } });
                Assert.Equal(2, File.ReadAllLines(dao.FileFullName).Length);
                var back = new JsonArwDao<NoteInfo>().ReadAll();
                Assert.Equal(new[] { "语文", "b" }, back.ConvertAll(x => x.Name));
                Assert.Equal(3, back[1].Count);

                dao.WriteAll(new List<NoteInfo>());
                Assert.False(File.Exists(dao.FileFullName));
                Assert.Empty(dao.ReadAll());
            }
            finally
            {
                File.Delete(dao.FileFullName);
            }
        }
    }
}
