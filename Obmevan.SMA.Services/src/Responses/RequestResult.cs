/*
 * Generic container that pairs a T1 result with a T2 status and optional error text.
 */
namespace Obmevan.SMA.Services.Responses
{
    public class RequestResult<T1, T2>
    {
        public T1 Result { get; set; }

        public T2 Status { get; set; }

        public string ErrorMessage { get; set; }
    }
}
