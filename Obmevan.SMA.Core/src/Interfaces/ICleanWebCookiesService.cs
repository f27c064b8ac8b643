/*
 * Contract with one parameterless operation for clearing web cookies.
 */
namespace Obmevan.SMA.Core.Interfaces
{
    public interface ICleanWebCookiesService
    {
        void Clear();
    }
}
