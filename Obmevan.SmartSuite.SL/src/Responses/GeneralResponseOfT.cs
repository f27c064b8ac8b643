/*
 * Response wrapper whose Status is a GeneralResponseStatus and whose ErrorMessage follows that
 * status. A new instance starts as OK. SetStatus turns a status, or an optional HTTP code plus
 * exception text, into Status and ErrorMessage. GetResponseInfo formats the error fields as text.
 */
using System.Net;
using Obmevan.RiskAssessmentLogic.Extensions;
using Obmevan.SmartSuite.SL.Enums;

namespace Obmevan.SmartSuite.SL.Responses
{
    public class GeneralResponse<T> : RequestResult<T,GeneralResponseStatus>
    {
        public GeneralResponse()
        {
            this.Status = GeneralResponseStatus.OK;
        }

        /// <summary>
        /// Fills ErrorMessage from the status description even for OK, unlike SetStatus, which
        /// clears it for OK.
        /// </summary>
        public GeneralResponse(GeneralResponseStatus errStatus)
        {
            this.Status = errStatus;
            this.ErrorMessage = errStatus.GetDescription();
        }

        public void SetStatus(GeneralResponseStatus status)
        {
            this.Status = status;
            this.ErrorMessage = status == GeneralResponseStatus.OK ? string.Empty : status.GetDescription();
        }

        /// <summary>
        /// The status is set first and the HTTP code and exception text after, so neither is lost.
        /// For example, null with "timeout" gives UnexpectedError, a null HttpStatusCode and
        /// ExceptionMessage "timeout", while Unauthorized maps to
        /// GeneralResponseStatus.Unauthorized.
        /// </summary>
        public void SetStatus(HttpStatusCode? httpStatusCode, string excMessage)
        {
            if (!httpStatusCode.HasValue)
            {
                this.SetStatus(GeneralResponseStatus.UnexpectedError);
            }
            else
            {
                var status = GetStatusByHttpResponseStatus(httpStatusCode.Value);
                this.SetStatus(status);
            }

            this.HttpStatusCode = httpStatusCode;
            this.ExceptionMessage = excMessage;
        }

        /// <summary>
        /// Several HTTP codes share one status: 500 and 501 both give InternalServerError, and any
        /// code not listed, such as 403, gives UnexpectedError.
        /// </summary>
        public static GeneralResponseStatus GetStatusByHttpResponseStatus(HttpStatusCode httpStatusCode)
        {
            switch (httpStatusCode)
            {
                case System.Net.HttpStatusCode.BadRequest:
                    return GeneralResponseStatus.RequestTimeoutError;
                case System.Net.HttpStatusCode.InternalServerError:
                    return GeneralResponseStatus.InternalServerError;
                case System.Net.HttpStatusCode.NotFound:
                    return GeneralResponseStatus.ServiceUnavailable;
                case System.Net.HttpStatusCode.NotImplemented:
                    return GeneralResponseStatus.InternalServerError;
                case System.Net.HttpStatusCode.OK:
                    return GeneralResponseStatus.OK;
                case System.Net.HttpStatusCode.RequestTimeout:
                    return GeneralResponseStatus.RequestTimeoutError;
                case System.Net.HttpStatusCode.Unauthorized:
                    return GeneralResponseStatus.Unauthorized;
                case System.Net.HttpStatusCode.ServiceUnavailable:
                    return GeneralResponseStatus.ServiceUnavailable;
                default:
                    return GeneralResponseStatus.UnexpectedError;
            }
        }

        public string GetResponseInfo()
        {
            // Null fields print as empty text. For example, NotFound with no messages gives
            // "HttpStatusCode: NotFound\nErrorMessage: \nExceptionMessage: ".
            return nameof(HttpStatusCode) + ": " + HttpStatusCode + "\n" +
                   "ErrorMessage: " + ErrorMessage + "\n" +
                   "ExceptionMessage: " + ExceptionMessage;
        }
    }
}
