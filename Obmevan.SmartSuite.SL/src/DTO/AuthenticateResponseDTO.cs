namespace Obmevan.SmartSuite.SL.DTO
{
    /// <summary>
    /// The response that is returned when we try to authenticate a user
    /// </summary>
    public class AuthenticateResponseDTO : GeneralResponseDTO<AuthenticationResultDTO> {}
}
