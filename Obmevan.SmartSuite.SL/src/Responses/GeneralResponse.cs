/*
 * A response with no payload: Result defaults to true and Status to OK until a caller changes
 * them.
 */
using Obmevan.SmartSuite.SL.Enums;

namespace Obmevan.SmartSuite.SL.Responses
{
    public class GeneralResponse : RequestResult<bool, GeneralResponseStatus>
    {
        public GeneralResponse()
        {
            this.Result = true;
            this.Status = GeneralResponseStatus.OK;
        }
    }
}
