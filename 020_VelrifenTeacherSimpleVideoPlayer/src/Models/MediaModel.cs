namespace Velrifen.TeacherSimple.VideoPlayer.Models
{
    /// <summary>
    /// One media for the local player: a file path (IsFile) or any other address libvlc opens.
    /// </summary>
    public class MediaModel
    {
        public bool IsFile { get; set; }

        public string Uri { get; set; }
    }
}
