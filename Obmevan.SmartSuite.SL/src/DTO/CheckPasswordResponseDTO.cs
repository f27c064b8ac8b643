/*
 * Password check reply: success flag, service error text and an XML string.
 */
namespace Obmevan.SmartSuite.SL.DTO
{
    public  class CheckPasswordResponseDTO
    {
        public string WebServiceError { get; set; }
        public bool TransactionSucceeded { get; set; }
        public string Xml { get; set; }
    }
}
