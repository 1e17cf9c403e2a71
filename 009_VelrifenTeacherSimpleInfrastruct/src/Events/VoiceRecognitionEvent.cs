/*
 * Prism aggregator event whose payload is a VoiceRecognitionModel holding a time and a text
 * content.
 */
using Microsoft.Practices.Prism.Events;
using Velrifen.TeacherSimple.Infrastructure.Models;

namespace Velrifen.TeacherSimple.Infrastructure.Events
{
    public class VoiceRecognitionEvent : CompositePresentationEvent<VoiceRecognitionModel>
    {
        
    }
}
