/*
 * Error response body: an array of errors, each with a status and a code.
 */
namespace Hope.Common.Protocol
{
    public class HttpErrorResponse
    {
        public Error[] errors;

        public class Error
        {
            public int status;
            public string code;
        }
    }
}
