/*
 * Declares lookups for ingredient search, the Hcode list, suggestion search and data by material
 * id. GetHCodes is the only synchronous member.
 */
using Obmevan.SMA.Database.Schema.Ugd;
using Obmevan.SMA.Entities.Source.Enums;
using Obmevan.SMA.Entities.Source.Ugd;
using Obmevan.SMA.Entities.Source.Ugd.CredoSuggestions;
using Obmevan.SMA.Entities.Source.Ugd.Data;
using Obmevan.SMA.Entities.Source.Ugd.Search;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Obmevan.SMA.Core.Interfaces.Ugd
{
    public interface IUgdManager
    {
        /// <summary>
        /// This is the only search here that takes a UserModeEnum alongside its request object.
        /// </summary>
        Task<List<AutoCompleteData>> SearchIngredients(SearchIngredientsRequest request, UserModeEnum mode);

        List<Hcode> GetHCodes();

        Task<List<CredoSuggestion>> SearchCredoSuggestions(SearchCredoSuggestionRequest request);

        Task<UgdData> GetUgdByMaterialId(long materialId);
    }
}
