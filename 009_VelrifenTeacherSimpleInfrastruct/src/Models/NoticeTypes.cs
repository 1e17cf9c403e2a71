namespace Velrifen.TeacherSimple.Infrastructure.Models
{
    /// <summary>
    /// The values are explicit and numbered, so renumbering changes what each one maps to.
    /// </summary>
    public enum NoticeTypes
    {
        HeadTeacher=10,
        Video=11,
        CommonTeacher=12,
        BindingDevice=13,
        UnBindingDevice=14,
        JoinGroupNotice=1000,
        // Categories the launcher also handles; their server numbers are not recorded, so they
        // take the values after JoinGroupNotice.
        DeclareSchoolTerm,
        ClassWords,
        GivenHomeWork,
        InteractivePPT,
        StudentTransfer,
    }
}
