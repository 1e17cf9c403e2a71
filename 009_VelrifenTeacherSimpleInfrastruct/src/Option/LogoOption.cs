namespace Velrifen.TeacherSimple.Infrastructure.Option
{
    /// <summary>
    /// Whether the launcher title carries the brand prefix.
    /// </summary>
    public class LogoOption : BasicOption
    {
        private bool showLogo;

        public bool ShowLogo
        {
            get { return showLogo; }
            set
            {
                showLogo = value;
                RaisePropertyChanged(() => ShowLogo);
            }
        }
    }
}
