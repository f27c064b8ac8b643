/*
 * Three Bluetooth state values, plus a contract reporting whether the adapter is active and its
 * current state.
 */
namespace Obmevan.SMA.Core.Interfaces
{
    public enum BluetoothState
    {
        On,
        Off,
        Unauthorize
    }

    public interface IBluetoothService
    {
        bool IsBluetoothAdapterActive();

        BluetoothState BluetoothState { get; }
    }
}
