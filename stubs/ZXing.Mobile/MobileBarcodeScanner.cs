// Stands for ZXing.Mobile.MobileBarcodeScanner of ZXing.Net.Mobile. This machine has no camera: the
// picture the camera sees is an uncompressed 24- or 32-bit BMP file (ZXING_CAMERA_IMAGE names it),
// decoded with ZXing.Net.
using System;
using System.IO;
using System.Threading.Tasks;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanner
    {
        /// <summary>The BMP file standing for what the camera sees; the setting ZXING_CAMERA_IMAGE by default.</summary>
        public static string CameraImagePath { get; set; } = Environment.GetEnvironmentVariable("ZXING_CAMERA_IMAGE");

        public bool UseCustomOverlay { get; set; }
        public string FlashButtonText { get; set; }
        public string CancelButtonText { get; set; }
        public string BottomText { get; set; }
        public string TopText { get; set; }

        /// <summary>The decoded barcode, or null (as on cancel) when there is no picture or no barcode in it.</summary>
        public Task<Result> Scan() => Task.Run(() =>
        {
            var path = CameraImagePath;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return null;
            var bmp = File.ReadAllBytes(path);
            int offset = BitConverter.ToInt32(bmp, 10), width = BitConverter.ToInt32(bmp, 18), height = BitConverter.ToInt32(bmp, 22);
            int bytesPerPixel = BitConverter.ToInt16(bmp, 28) / 8, rows = Math.Abs(height), rowLength = width * bytesPerPixel;
            int stride = (rowLength + 3) & ~3;
            var pixels = new byte[rowLength * rows];
            for (var y = 0; y < rows; y++)
            {
                // A positive height means the rows are stored bottom-up.
                var source = offset + (height > 0 ? rows - 1 - y : y) * stride;
                Buffer.BlockCopy(bmp, source, pixels, y * rowLength, rowLength);
            }
            var format = bytesPerPixel == 4 ? RGBLuminanceSource.BitmapFormat.BGRA32 : RGBLuminanceSource.BitmapFormat.BGR24;
            return new BarcodeReaderGeneric().Decode(pixels, width, rows, format);
        });
    }
}
