/*
 * Applies inventory settings to a reader asynchronously.
 */
using System.Threading.Tasks;

namespace RFID.IO.Zebra.TechnologySolutionsLib
{
    public interface IInventoryConfigurator
    {
        Task ConfigureAsync();
    }
}
