/*
 * Results whose GeneralResponseStatus starts as OK, with a boolean variant and a generic variant
 * whose Result stays default(T).
 */
using Obmevan.SMA.Services.Enums;

namespace Obmevan.SMA.Services.Responses
{
    public class GeneralResponse : RequestResult<bool, GeneralResponseStatus>
    {
        public GeneralResponse() : base()
        {
            // Success is assumed until a caller sets Result to false.
            Result = true;
            Status = GeneralResponseStatus.OK;
        }
    }

    public class GeneralResponse<T> : RequestResult<T, GeneralResponseStatus>
    {
        public GeneralResponse() : base()
        {
            Status = GeneralResponseStatus.OK;
        }
    }
}
