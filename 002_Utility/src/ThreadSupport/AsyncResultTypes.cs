/*
 * Enumerates asynchronous request outcome codes; zero is the default None value.
 */
namespace Utility.ThreadSupport
{
    public enum AsyncResultTypes
    {
        None = 0,
        RequestSuccess = 1,
        RequestError = 2,
        OverTime = 3,
        Cancel = 4
    }
}
