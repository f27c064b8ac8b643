using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Obmevan.SmartSuite.Database.Interfaces;
using SQLite;

namespace Obmevan.SmartSuite.Database
{
	/// <summary>
	/// Key-value object cache: each object is kept as JSON in the CacheEntry table of the app's
	/// SQLite file, beside the data tables. A key that is not stored reads as the type's default.
	/// </summary>
	public class AkavacheStorage : IAkavacheStorage
	{
		private readonly Lazy<SQLiteConnection> _conn = new Lazy<SQLiteConnection>(() =>
		{
			var conn = Xamarin.Forms.DependencyService.Get<ISQLite>().GetConnection();
			conn.CreateTable<CacheEntry>();
			return conn;
		});
		private readonly object _locker = new object();

		public Task<T> GetObjectAsync<T>(string key)
		{
			return Run(() =>
			{
				var entry = _conn.Value.Find<CacheEntry>(key);
				return entry == null ? default(T) : JsonConvert.DeserializeObject<T>(entry.Value);
			});
		}

		public Task InsertObjectAsync<T>(string key, T value)
		{
			return Run(() => _conn.Value.InsertOrReplace(new CacheEntry { Key = key, Value = JsonConvert.SerializeObject(value) }));
		}

		public Task RemoveObjectAsync(string key)
		{
			return Run(() => _conn.Value.Delete<CacheEntry>(key));
		}

		public Task InvalidateAllAsync()
		{
			return Run(() => _conn.Value.DeleteAll<CacheEntry>());
		}

		private Task<T> Run<T>(Func<T> action)
		{
			return Task.Run(() =>
			{
				lock (_locker)
				{
					return action();
				}
			});
		}

		[Table("CacheEntry")]
		public class CacheEntry
		{
			[PrimaryKey]
			public string Key { get; set; }
			public string Value { get; set; }
		}
	}
}
