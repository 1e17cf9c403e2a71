/*
 * Prism aggregator event that hands each subscriber a VoiceLocalRcognitionModel payload when it is
 * published.
 */
using Microsoft.Practices.Prism.Events;
using Velrifen.TeacherSimple.Infrastructure.Models;

namespace Velrifen.TeacherSimple.Infrastructure.Events
{
    public class VoiceLocalRecognitionEvent : CompositePresentationEvent<VoiceLocalRcognitionModel>
    {
        
    }
}
