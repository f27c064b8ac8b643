using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Obmevan.SmartSuite.Core.Entities;

namespace Obmevan.SmartSuite.Core.Interfaces
{
    /// <summary>
    /// SDS settings and the country, language and format lists they are chosen from.
    /// </summary>
    public interface ISettingsManager
    {
        Task<SdsSettings> GetSdsSettingsAsync();
        Task SaveSdsSettingsAsync(SdsSettings sdsSettings);
        Task<List<Country>> GetCountriesListAsync();
        Task<Tuple<bool, UserMsdsSettings, string>> GetCountrySettingsAsync(int countryId);
        Task<List<Language>> GetLanguagesListAsync();
        Task<List<MsdsFormat>> GetMsdsFormatsListAsync();
    }
}
