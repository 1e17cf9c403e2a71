namespace Velrifen.TeacherSimple.Infrastructure.Option
{
    /// <summary>
    /// The double-classroom program the launcher starts.
    /// </summary>
    public class DoubleClassroomOption : BasicOption
    {
        private string path;

        public string Path
        {
            get { return path; }
            set
            {
                path = value;
                RaisePropertyChanged(() => Path);
            }
        }
    }
}
