/*
 * Shared base for AuthenticationResponse and both GeneralResponse classes. It holds a T1 payload
 * and a T2 status, plus error text, an HTTP status and exception text.
 */
using System.Net;
using Obmevan.SmartSuite.SL.Enums;

namespace Obmevan.SmartSuite.SL.Responses
{
    public class RequestResult<T1, T2>
    {
        public T1 Result { get; set; }
        public T2 Status { get; set; }
        public string ErrorMessage { get; set; }
        public HttpStatusCode? HttpStatusCode { get; set; }
        public string ExceptionMessage { get; set; }
    }
}
