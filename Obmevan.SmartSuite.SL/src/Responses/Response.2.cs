/*
 * Pairs a general status block with a typed user-data payload.
 */
namespace Obmevan.SmartSuite.SL.Responses
{
    public class Response<T>
    {
        public GeneralDTO General { get; set; }

        public T UserData { get; set; }
    }
}
