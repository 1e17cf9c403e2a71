namespace Velrifen.TeacherSimple.Infrastructure.Option
{
    /// <summary>
    /// The e-book program the launcher starts.
    /// </summary>
    public class EbookOption : BasicOption
    {
        private string bookPath;

        public string BookPath
        {
            get { return bookPath; }
            set
            {
                bookPath = value;
                RaisePropertyChanged(() => BookPath);
            }
        }
    }
}
