/*
 * Contract for writing one log string or a list of strings asynchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Obmevan.SMA.Core.Interfaces
{
    public interface ILogging
    {
        Task LogAsync(string logString);
        Task LogAsync(List<string> logStrings);
    }
}
