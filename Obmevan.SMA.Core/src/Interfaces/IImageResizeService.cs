/*
 * Contract for scaling images given as a file path or raw bytes, either synchronously or as tasks,
 * and for rotating and resizing a file with a compression quality.
 */
using System.Threading.Tasks;

namespace Obmevan.SMA.Core.Interfaces
{
    public interface IImageResizeService
    {
        byte[] ResizeImage(string path, float scale);
        byte[] ResizeImage(byte[] imageData, float scale);
        Task<byte[]> ResizeImageAsync(string path, float scale);
        Task<byte[]> ResizeImageAsync(byte[] imageData, float scale);
        byte[] RotateAndResizeImage(string path, int compressionQuality, float scale);
    }
}
