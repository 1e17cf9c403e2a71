namespace Velrifen.TeacherSimple.Infrastructure.Option
{
    /// <summary>
    /// General settings: whether a sound is played when a class notice arrives.
    /// </summary>
    public class CommonOption : BasicOption
    {
        private bool promptVolumeEnable;

        public bool PromptVolumeEnable
        {
            get { return promptVolumeEnable; }
            set
            {
                promptVolumeEnable = value;
                RaisePropertyChanged(() => PromptVolumeEnable);
            }
        }
    }
}
