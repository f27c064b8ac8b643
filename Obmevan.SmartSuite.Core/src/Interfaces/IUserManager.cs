using System.Threading.Tasks;

namespace Obmevan.SmartSuite.Core.Interfaces
{
    /// <summary>
    /// The signed-in user and what the user may open.
    /// </summary>
    public interface IUserManager
    {
        bool IsLoggedIn { get; }

        bool UserHasAccessToAnyMode { get; }

        Task<bool> CanDomainAuthBySso(string domainName);

        void Logout();
    }
}
