namespace Obmevan.Entities.Mobile.User
{
    // this class is for GetUserMessage request
    public class GetUserMessageRequest
    {
        /// <summary>
        /// Sign-in details sent together with the device identity.
        /// </summary>
        public string EmailAddress { get; set; }
        public string Password { get; set; }
        public string DeviceId { get; set; }
        public string DeviceType { get; set; }
    }
}
