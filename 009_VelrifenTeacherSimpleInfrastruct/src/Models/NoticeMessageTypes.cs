namespace Velrifen.TeacherSimple.Infrastructure.Models
{
    /// <summary>
    /// IM message body types a notice's MsgType is compared with (the IM client numbers its
    /// bodies text 0, image 1, video 2, location 3, voice 4, file 5, command 6; a revoke arrives
    /// as a command).
    /// </summary>
    public enum NoticeMessageTypes
    {
        Default = 0,
        OperationRevoke = 6,
    }
}
