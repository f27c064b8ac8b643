/*
 * Describes a location item with settable Title, Latitude and Longitude, and read-only Description
 * and Command for binding.
 */
namespace Obmevan.SmartSuite.Interfaces
{
    using System.Windows.Input;

    public interface ILocationViewModel
    {
        string Title { get; set; }
        string Description { get; }
        double Latitude { get; set; }
        double Longitude { get; set; }

        ICommand Command { get; }
    }
}
