/*
 * Contract for file storage: getting the documents folder path, saving container history, saving,
 * reading and deleting attachment files by name, and reading a photo by its full path.
 */
using System.Threading.Tasks;

namespace Obmevan.SMA.Core.Interfaces
{
    public interface IFilesStorageService
    {
        Task<string> GetDocumentsFolderPath();
        Task<bool> SaveContainerHistory(byte[] data, string fileName);
        Task<bool> SaveAttachmentFile(byte[] data, string fileName);
        Task<byte[]> ReadAttachmentFile(string fileName);
        Task<bool> DeleteAttachmentFile(string fileName);
        Task <byte[]> GetAttachedPhotoByPath(string fullPath);

    }
}
