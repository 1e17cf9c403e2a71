/*
 * Two voice commands, Awake and Sleep, carried as the VoiceCommandEvent payload.
 */
namespace Velrifen.TeacherSimple.Infrastructure.Models
{
    public enum VoiceCommands
    {
        Awake,
        Sleep
    }
}
