/*
 * How a barcode was entered, with implicit values 0 to 2 in declaration order.
 */
namespace Obmevan.SMA.Entities.Source.Settings
{
	public enum BarcodeInputType
	{
		ScannerManual,
		Camera,
		UserInput
	}
}
