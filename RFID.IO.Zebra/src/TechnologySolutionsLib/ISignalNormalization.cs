/*
 * Maps an optional raw signal strength to a normalized value, with a reset.
 */
namespace RFID.IO.Zebra.TechnologySolutionsLib
{
    public interface ISignalNormalization
    {
        void Reset();

        double Normalize(int? rssi);
    }
}
