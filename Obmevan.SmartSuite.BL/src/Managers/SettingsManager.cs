/*
 * Reads and writes app settings through local storage, and fetches reference lists (countries,
 * languages, SDS formats) cache-first. For each list, stored data is returned if it has any items;
 * otherwise the service is called, and on success its raw result is saved to storage and a
 * name-sorted copy returned. Country settings always come straight from the service.
 */
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Interfaces;
using Obmevan.SmartSuite.Database.Interfaces;
using Obmevan.SmartSuite.SL;
using Obmevan.SmartSuite.SL.Enums;
using IR.XF.Standard.Framework.Utils;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Obmevan.SmartSuite.BL.Managers
{
    public class SettingsManager : ISettingsManager
    {
        private readonly IServiceClient _serviceClient;
        private readonly ILocalStorage _localStorage;

        public SettingsManager(IServiceClient serviceClient, ILocalStorage localStorage)
        {
            _serviceClient = serviceClient;
            _localStorage = localStorage;
        }

        public async Task<SdsSettings> GetSdsSettingsAsync()
        {
            // Pure pass-through to local storage with no service fallback.
            return await _localStorage.GetSdsSettingsAsync();
        }

        public async Task SaveSdsSettingsAsync(SdsSettings sdsSettings)
        {
            await _localStorage.SaveSdsSettingsAsync(sdsSettings);
        }

        public async Task<System.Collections.Generic.List<Country>> GetCountriesListAsync()
        {
            var countries = await _localStorage.GetCountriesAsync();
            // A cached list is re-sorted by name on each read because the unsorted service result
            // is what gets stored.
            if (ListUtils.HasAny(countries))
            {
                return countries.OrderBy(x => x.Name).ToList();
            }

            var result = await _serviceClient.GetCountriesListAsync(true);
            if (result.Status == GeneralResponseStatus.Success)
            {
                // On a failed call countries keeps the cached value, which may be null, and an
                // empty list is then returned.
                countries = result.Result.OrderBy(i => i.Name).ToList();
                await _localStorage.SaveCountriesAsync(result.Result);
            }

            return countries?.OrderBy(x => x.Name).ToList() ?? new System.Collections.Generic.List<Country>();
        }

        /// <summary>
        /// The tuple holds the success flag, the settings on success or null on failure, and an
        /// empty string on success or the service error text on failure.
        /// </summary>
        public async Task<Tuple<bool, UserMsdsSettings, string>> GetCountrySettingsAsync(int countryId)
        {
            var result = await _serviceClient.GetCountrySettingsAsync(countryId);
            if (result.Status == GeneralResponseStatus.Success)
            {
                return new Tuple<bool, UserMsdsSettings, string>(true, result.Result, string.Empty);
            }
            return new Tuple<bool, UserMsdsSettings, string>(false, null, result.ErrorMessage);
        }

        public async Task<System.Collections.Generic.List<Language>> GetLanguagesListAsync()
        {
            var languages = await _localStorage.GetLanguagesAsync();
            if (ListUtils.HasAny(languages))
            {
                // Unlike countries, cached languages are returned in stored order without sorting.
                return languages;
            }

            var result = await _serviceClient.GetLanguagesListAsync(true);
            if (result.Status == GeneralResponseStatus.Success)
            {
                languages = result.Result.OrderBy(i => i.Name).ToList();
                await _localStorage.SaveLanguagesAsync(result.Result);
            }
            // On a failed service call this returns the cached value, which may be null or empty.
            return languages;
        }

        public async Task<System.Collections.Generic.List<MsdsFormat>> GetMsdsFormatsListAsync()
        {
            var formats = await _localStorage.GetSdsFormatsAsync();
            if (ListUtils.HasAny(formats))
            {
                // Cached formats are likewise returned unsorted.
                return formats;
            }

            var result = await _serviceClient.GetMsdsFormatsListAsync();
            if (result.Status == GeneralResponseStatus.Success)
            {
                formats = result.Result.OrderBy(i => i.Name).ToList();
                await _localStorage.SaveSdsFormatsAsync(result.Result);
            }
            // As with languages, failure leaves the cached value, possibly null, as the result.
            return formats;
        }


    }
}
