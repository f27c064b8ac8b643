/*
 * Request body carrying one file-generation context string.
 */
namespace Obmevan.SmartSuite.SL.DTO
{
    public class GetGenerationResultRequest
    {
        public string FileGenerationContext { get; set; }
    }
}
