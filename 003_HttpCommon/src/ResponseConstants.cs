/*
 * String status codes for success and error responses.
 */
namespace HttpCommon
{
    public class ResponseConstants
    {
        public const string Success = "200";
        public const string Error = "110";
    }
}
