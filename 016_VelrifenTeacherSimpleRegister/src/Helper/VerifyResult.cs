namespace Velrifen.TeacherSimple.Register.Helper
{
    /// <summary>
    /// Outcome of checking an activation code.
    /// </summary>
    public enum VerifyResult
    {
        Success,
        /// <summary>
        /// Not an activation code at all (length, characters, date or check digits wrong).
        /// </summary>
        FormatError,
        /// <summary>
        /// A well-formed code issued for another machine's register code.
        /// </summary>
        NotLocal,
        /// <summary>
        /// A code for this machine whose expiry has passed.
        /// </summary>
        Overdue
    }
}
