/*
 * Reply with success and error flags, a message text and the returned ObmevanUser.
 */
using Obmevan.SmartSuite.Core.Entities;

namespace Obmevan.Entities.Mobile.User
{
    public class GetMessageResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public bool HasError { get; set; }
        public ObmevanUser UserData { get; set; }
    }
}
