/*
 * Writes and deletes synchronization log files in a folder under the app storage path, built from
 * two folder names in FolderNamesDictionary. Both methods create the folder when it is missing,
 * and report failure as false after logging the exception instead of throwing.
 */
using System;
using System.Threading.Tasks;
using Obmevan.SmartSuite.Android.Helpers;
using Obmevan.SmartSuite.Core.Constants;
using Obmevan.SmartSuite.Core.Services;
using System.IO;

namespace Obmevan.SmartSuite.Android.Services
{
    public class FilesStorageService : IFilesStorageService
    {
        public async Task<bool> SaveSynchronizationLogFile(string text, string fileName, bool isAppend)
        {
            var synchLogFolderPath = Path.Combine(await GetSynchronizationLogFolderPath(),
                FolderNamesDictionary.SmartSuiteLogsFolderName,
                FolderNamesDictionary.SynchronizationLogsFolderName);
            // For example sync.txt ends up as storage path, logs folder, synchronization folder,
            // then sync.txt.
            var fullFilePath = synchLogFolderPath + "/" + fileName;

            try
            {
                if (!Directory.Exists(synchLogFolderPath))
                    Directory.CreateDirectory(synchLogFolderPath);

                // Without append the file is replaced by text; with append the text follows a
                // separator, so appending B to A gives A, newline, ======, newline, B. Appending
                // to a missing file creates it.
                if (!isAppend && File.Exists(fullFilePath))
                    File.Delete(fullFilePath);

                if (!isAppend)
                    File.WriteAllText(fullFilePath, text);
                else
                    File.AppendAllText(fullFilePath, "\n======\n" + text);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return false;
            }

            return true;
        }

        public async Task<bool> DeleteSynchronizationLogFile(string fileName)
        {
            var synchLogFolderPath = Path.Combine(await GetSynchronizationLogFolderPath(),
                FolderNamesDictionary.SmartSuiteLogsFolderName,
                FolderNamesDictionary.SynchronizationLogsFolderName);
            var fullFilePath = synchLogFolderPath + "/" + fileName;

            try
            {
                if (!Directory.Exists(synchLogFolderPath))
                    Directory.CreateDirectory(synchLogFolderPath);

                // A file that is already missing still counts as success.
                if (File.Exists(fullFilePath))
                    File.Delete(fullFilePath);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return false;
            }

            return true;
        }

        private async Task<string> GetSynchronizationLogFolderPath()
        {
            return await StorageHelper.GetStoragePathAsync();
        }
    }
}
