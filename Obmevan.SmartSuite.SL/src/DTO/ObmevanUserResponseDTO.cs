using Obmevan.SmartSuite.Core.Entities;

namespace Obmevan.SmartSuite.SL.DTO
{
    /// <summary>
    /// General response carrying a ObmevanUser.
    /// </summary>
    public class ObmevanUserResponseDTO : GeneralResponseDTO<ObmevanUser> { }
}
