/*
 * Contract for loading, querying and saving user data: loading everything or only containers,
 * reading folder content and owners, and searching products by value, type and mode. It also saves
 * quarantine products, checks whether a container may be deleted and generates barcodes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Obmevan.SMA.Database.Schema;
using Obmevan.SMA.Entities.Source.Folders;
using Obmevan.SMA.Entities.Source.Sisot;
using Obmevan.SMA.Entities.Source.Sisot.Products;
using Obmevan.SMA.Database.Schema.Search;
using Obmevan.SMA.Entities.Source.Enums;
using Obmevan.SMA.Database.Schema.Temp;
using Obmevan.SMA.Entities.Source.Barcodes;
using Obmevan.SMA.Entities.Source.Inventory;
using Obmevan.SMA.Entities.Source.Materials;
using Obmevan.SMA.Entities.Source.SearchProducts.CatNumber;

namespace Obmevan.SMA.Core.Interfaces
{
    public interface IUserDataManager
    {

        bool AreInventoryItemsExist { get; }

        bool AreAnyProductExist { get; }
        void ClearInventoryItems();

        /// <summary>
        /// Returns an unnamed (bool, int) tuple; isNeedSendEvent defaults to true, and
        /// LoadAllDataFake returns the same shape.
        /// </summary>
        Task<(bool, int)> LoadAllData(bool isNeedSendEvent = true);

        List<RootNodeListItem> GetFolderContent(int folderId);

        List<Owner> GetAllOwners();

        Task<ProductCatalogue> SearchProducts(string searchValue, string searchType, UserModeEnum mode);

        Task<int> SaveQuarantineProduct(QuarantineProductModel model);

        Task<bool> LoadAllContainers();

        Task <(bool, int)> LoadAllDataFake();

        Task<bool> IsContainerDeleteAllowed(long containerId);

        Task<string> GenerateBarcodeAutomatically();

    }
}
