using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Obmevan.SmartSuite.Android.Helpers
{
    public static class StorageHelper
    {
        /// <summary>
        /// The app's own storage folder, under which documents and log folders are kept.
        /// </summary>
        public static Task<string> GetStoragePathAsync()
        {
            return Task.FromResult(FileSystem.AppDataDirectory);
        }
    }
}
