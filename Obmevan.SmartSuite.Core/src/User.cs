using System.Collections.Generic;

namespace Obmevan.SmartSuite.Core.Entities
{
    /// <summary>
    /// Signed-in user with the system privileges that decide which modes the app opens.
    /// </summary>
    public class User
    {
        public string UserName { get; set; }

        public List<int> SystemPrivileges { get; set; }
    }
}
