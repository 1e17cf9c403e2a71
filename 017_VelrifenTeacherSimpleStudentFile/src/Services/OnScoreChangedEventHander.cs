namespace Velrifen.TeacherSimple.StudentFile.Services
{
    /// <summary>
    /// Raised by ScoreImpl after a student's item score changed by score points.
    /// </summary>
    public delegate void OnScoreChangedEventHander(int stuID, int score);
}
