/*
 * Prism aggregator event that carries a VoiceCommands value, Awake or Sleep, to its subscribers.
 */
using Microsoft.Practices.Prism.Events;
using Velrifen.TeacherSimple.Infrastructure.Models;

namespace Velrifen.TeacherSimple.Infrastructure.Events
{
    public class VoiceCommandEvent : CompositePresentationEvent<VoiceCommands>
    {
        
    }
}
