// Plain stand-in for the MediaInfo .NET wrapper (MediaInfoLib.MediaInfo over the native MediaInfo
// library). There is no library behind it: Open keeps the file name and reports nothing opened (0),
// and Get answers "0" for the numeric fields its callers read (sizes, rotation), which it can't know.
namespace MediaInfoLib
{
    public enum StreamKind
    {
        Video = 1
    }

    public class MediaInfo
    {
        public string FileName { get; private set; }

        public int Open(string fileName)
        {
            FileName = fileName;
            return 0;
        }

        public string Get(StreamKind streamKind, int streamNumber, string parameter)
        {
            return "0";
        }

        public void Close()
        {
            FileName = null;
        }
    }
}
