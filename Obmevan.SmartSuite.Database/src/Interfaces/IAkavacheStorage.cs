/*
 * Declares an asynchronous key-value object cache for reading, writing and removing single entries
 * by string key, and for invalidating every entry at once.
 */
using System.Threading.Tasks;

namespace Obmevan.SmartSuite.Database.Interfaces
{
  public interface IAkavacheStorage
  {
    Task<T> GetObjectAsync<T>(string key);
    Task InsertObjectAsync<T>(string key, T value);
    Task RemoveObjectAsync(string key);
    Task InvalidateAllAsync();
  }
}
