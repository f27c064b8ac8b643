/*
 * Outcome of a signature acceptance: a success flag plus error text.
 */
namespace Obmevan.SmartSuite.SL.DTO
{
    public class AcceptSignatureResponse
    {
        public bool TransactionSucceeded { get; set; }
        public string ErrorMessage { get; set; }
    }
}
