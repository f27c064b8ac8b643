/*
 * Defines a contract whose single method, Clear, takes no arguments and returns nothing.
 */
namespace Obmevan.SmartSuite.Interfaces
{
    public interface ICleanWebCookiesService
    {
        void Clear();
    }
}
