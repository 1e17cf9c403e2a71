/*
 * Prism event-aggregator event whose subscribers receive a NoticeModel payload when it is
 * published.
 */
using Microsoft.Practices.Prism.Events;
using Velrifen.TeacherSimple.Infrastructure.Models;

namespace Velrifen.TeacherSimple.Infrastructure.Events
{
    public class VideoPushEvent : CompositePresentationEvent<NoticeModel>
    {
        
    }
}
