/*
 * Converts server-side models into database schema objects and hands them to `_repository`. The
 * opposite direction reads stored rows back into entity models so searches, autocomplete and code
 * lookups work offline. `SaveInitData` builds a complete `InitDataSchema` and also sets the shared
 * `AllOwners` list. `SaveAllContainers` repeats only the container conversion and leaves the other
 * schema parts unset. The attachment methods find every quarantine product stored under a server
 * product id and rewrite or clear its linked document fields. The offline getters differ on empty
 * results: vendor autocomplete returns null, while the document searches return an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Obmevan.SMA.Core;
using Obmevan.SMA.Core.Interfaces;
using Obmevan.SMA.Core.Logs;
using Obmevan.SMA.Core.Messages;
using Obmevan.SMA.Core.NetworkingHelper;
using Obmevan.SMA.Database;
using Obmevan.SMA.Database.Schema;
using Obmevan.SMA.Database.Schema.Bases;
using Obmevan.SMA.Database.Schema.OfflineMode;
using Obmevan.SMA.Database.Schema.Quarantine;
using Obmevan.SMA.Database.Schema.Radioactivity;
using Obmevan.SMA.Database.Schema.Temp;
using Obmevan.SMA.Database.Schema.Ugd;
using Obmevan.SMA.Entities;
using Obmevan.SMA.Entities.Request;
using Obmevan.SMA.Entities.Request.Inventory;
using Obmevan.SMA.Entities.Request.QuarantineContainer;
using Obmevan.SMA.Entities.Source.AuthenticationModels;
using Obmevan.SMA.Entities.Source.BaseEntities;
using Obmevan.SMA.Entities.Source.Countries;
using Obmevan.SMA.Entities.Source.Folders;
using Obmevan.SMA.Entities.Source.Inventory;
using Obmevan.SMA.Entities.Source.JsonModels;
using Obmevan.SMA.Entities.Source.MedicalSurveillance;
using Obmevan.SMA.Entities.Source.Radioactivity;
using Obmevan.SMA.Entities.Source.SearchDocuments;
using Obmevan.SMA.Entities.Source.Sisot;
using Obmevan.SMA.Entities.Source.Sisot.Products;
using Obmevan.SMA.Entities.Source.Sisot.Status;
using Obmevan.SMA.Entities.Source.StockTakeSync;
using Obmevan.SMA.Entities.Source.Synchronization;
using Obmevan.SMA.Entities.Source.SystemSetup;
using Obmevan.SMA.Entities.Source.TracingSubstance;
using Obmevan.SMA.Entities.Source.Ugd;
using Obmevan.SMA.Entities.Source.Ugd.Codes.Ghs;
using Obmevan.SMA.Entities.Source.Ugd.MaterialDetails.MaterialCodeInfo;
using Obmevan.SMA.Entities.Source.Users;
using Obmevan.SMA.Entities.Source.Vendors;
using Obmevan.SMA.Services.Interfaces;
using Obmevan.SMA.Utilities.Extensions;
using Newtonsoft.Json;

namespace Obmevan.SMA.BL
{
    public partial class LocalStorage : ILocalStorage
    {
        /// <summary>
        /// Maps each part of the init payload into its schema type and saves them all through one
        /// repository call. Every collection read here (folders, countries, owners, owners by
        /// folder, both container groups, catalogue products, nuclides, GHS codes) must be
        /// non-null, because `Select`, `foreach` and `List.ForEach` throw on a null source before
        /// anything is saved.
        /// </summary>
        public void SaveInitData(InitData initData)
        {
            var nodes = initData.Folders.Select(node => new NodeModel()
            {
                Id = node.Id,
                ParentId = node.ParentId,
                Title = node.Title,
                IsHidden = node.IsHidden,
                SisotFolderType = node.SisotFolderType,
                DefaultOwnerId = node.DefaultOwnerId,
                Permission = node.Permission
            }).ToList();

            var countries = initData.Countries.Select(country => new CountryModel()
            {
                Id = country.Id,
                Name = country.Name,
            }).ToList();

            // The server owner `Id` and `Name` become `OwnerId` and `OwnerName`.
            var owners = initData.Owners.Select(owner => new Obmevan.SMA.Database.Schema.Owners()
            {
                OwnerId = owner.Id,
                OwnerName = owner.Name
            }).ToList();
            // `AllOwners` and the schema's `Owners` below refer to the same list instance, so a
            // later change to one is visible through the other.
            AllOwners = owners;
            // Each folder keeps its owners as a JSON string rather than as rows. For example, a
            // folder with two owners stores a JSON array of two objects, each holding `OwnerId`
            // and `OwnerName`. `SpecialContainerOwnerId` is copied unchanged.
            var allOwnersByFolder = initData.OwnersByFolder.Select(ownersByFolder => new AllOwnersByFolder()
            {
                FolderId = ownersByFolder.FolderId,
                SpecialContainerOwnerId = ownersByFolder.SpecialContainerOwnerId,
                ListOfOwners = JsonConvert.SerializeObject(ownersByFolder.ListOfOwners.Select(owner => new Obmevan.SMA.Database.Schema.Owners()
                {
                    OwnerId = owner.Id,
                    OwnerName = owner.Name
                }).ToList())
            }).ToList();

            // Keyed by the converted product, with that product's containers as the value.
            // `Dictionary.Add` throws `ArgumentException` if two conversions yield keys that
            // compare equal, which aborts the save.
            IDictionary<Product, List<Container>> registredContainers = new Dictionary<Product, List<Container>>();
            foreach (var productAndContainerModel in initData.RegistredContainers)
            {
                // The `out` argument of the conversion call assigns the list that is stored, so
                // this initial empty list is replaced.
                var listContainerSchema = new List<Container>();
                var productSchema = ConvertProductModelToProductAndContainers(productAndContainerModel, out listContainerSchema);
                registredContainers.Add(productSchema, listContainerSchema);
            }


            // Same grouping for unregistered containers, using the quarantine product and
            // quarantine container types; the same duplicate-key rule applies.
            IDictionary<QuarantineProduct, List<QuarantineContainer>> unregistredContainers = new Dictionary<QuarantineProduct, List<QuarantineContainer>>();
            foreach (var productAndContainerModel in initData.UnregistredContainers)
            {
                var listContainerSchema = new List<QuarantineContainer>();
                var productSchema = ConvertQuarantineProductModelToQuarantineProductAndQuarantineContainers(productAndContainerModel, out listContainerSchema);
                unregistredContainers.Add(productSchema, listContainerSchema);
            }
            // Each catalogue product is turned into an offline row by the `CatalogueItemOffline`
            // factory, keeping the catalogue's order.
            List<CatalogueItemOffline> catalogueItemOfflines = new List<CatalogueItemOffline>();
            initData.Catalogue.Products.ForEach(x => catalogueItemOfflines.Add(CatalogueItemOffline.GetCatalogueItemOffline(x)));
            List<NuclideDataModelScheme> nuclides = new List<NuclideDataModelScheme>();
            // The server `Id` of a nuclide is stored as `NuclideId`. `GetNuclides` later returns
            // these rows unchanged.
            initData.Nuclides.ForEach(x => nuclides.Add(new NuclideDataModelScheme { NuclideId = x.Id, Name = x.Name, HalfLifeValue = x.HalfLifeValue, Nuclide = x.Nuclide }));
            List<Hcode> hcodes = new List<Hcode>();
            // The server `Id` of a GHS code is stored as `CodeId`, alongside its category names,
            // code text and `GhsEntityId`.
            initData.GhsCodes.ForEach(x => hcodes.Add(new Hcode { CodeId = x.Id, CategoryName = x.CategoryName, CategoryShortName = x.CategoryShortName, Code = x.Code, GhsEntityId = x.GhsEntityId }));
            var initDataScheme = new InitDataSchema { Folders = nodes, Countries = countries, Owners = owners, OwnersByFolder = allOwnersByFolder, RegistredContainers = registredContainers, UnregistredContainers = unregistredContainers, Catalogue = catalogueItemOfflines, Nuclides = nuclides, HCodes = hcodes };
            _repository.SaveInitData(initDataScheme);
        }

        /// <summary>
        /// Saves only the registered and unregistered container groups, built the same way as in
        /// `SaveInitData`. Unlike `SaveInitData`, it does not touch `AllOwners`. Every other
        /// `InitDataSchema` property stays at its default value.
        /// </summary>
        public void SaveAllContainers(InitData initData)
        {
            IDictionary<Product, List<Container>> registredContainers = new Dictionary<Product, List<Container>>();
            foreach (var productAndContainerModel in initData.RegistredContainers)
            {
                var listContainerSchema = new List<Container>();
                var productSchema = ConvertProductModelToProductAndContainers(productAndContainerModel, out listContainerSchema);
                registredContainers.Add(productSchema, listContainerSchema);
            }

            IDictionary<QuarantineProduct, List<QuarantineContainer>> unregistredContainers = new Dictionary<QuarantineProduct, List<QuarantineContainer>>();
            foreach (var productAndContainerModel in initData.UnregistredContainers)
            {
                var listContainerSchema = new List<QuarantineContainer>();
                var productSchema =
                    ConvertQuarantineProductModelToQuarantineProductAndQuarantineContainers(productAndContainerModel,
                        out listContainerSchema);
                unregistredContainers.Add(productSchema, listContainerSchema);
            }

            var initDataScheme = new InitDataSchema()
            {
                RegistredContainers = registredContainers,
                UnregistredContainers = unregistredContainers
            };
            _repository.SaveAllContainers(initDataScheme);
        }

        /// <summary>
        /// Applies the edit set of product id, document id and path first, then the regular set. If
        /// both flags are true and both ids match, the regular values are written last and remain.
        /// In both cases the full path is stored as the document name.
        /// </summary>
        public void UpdateAttachmentInfoForProduct(AttachmentFileResponse attachmentFileInfo)
        {
            if (attachmentFileInfo.IsFileUpdatedEdit)
            {
                UpdateAttachmentFileOnQuarantineProductByServerProductId(attachmentFileInfo.ProductIdEdit, attachmentFileInfo.DocumentIdEdit, attachmentFileInfo.FullPathEdit);
            }

            if (attachmentFileInfo.IsFileUpdated)
            {
                UpdateAttachmentFileOnQuarantineProductByServerProductId(attachmentFileInfo.ProductId, attachmentFileInfo.DocumentId, attachmentFileInfo.FullPath);
            }
        }

        /// <summary>
        /// A null result from the repository gives an empty list. Each stored document name is
        /// returned as `CatalogueName`.
        /// </summary>
        public List<CatalogueVendor> GetVendorDocumentsOffline(SearchDocumentsRequest request)
        {
            List<DocumentSdsOffline> docs = _repository.GetVendorsDocuments(request);
            List<CatalogueVendor> result = new List<CatalogueVendor>();
            docs?.ForEach(x => result.Add(new CatalogueVendor { CatalogueName = x.DocumentName, VendorId = x.VendorId, VendorName = x.VendorName, CountryName = x.CountryName, MaterialId = (int)x.MaterialId }));
            return result;
        }

        /// <summary>
        /// A null or empty input returns before the repository is called, so nothing is inserted or
        /// updated.
        /// </summary>
        public void SaveVendorAutoCompleteSearch(List<VendorNameAutoCompleteResponce> vendors)
        {
            if (vendors == null || vendors.Count <= 0)
            {
                return;
            }

            List<VendorAutoCompleteOffline> databaseAutoCompleteOfflines = new List<VendorAutoCompleteOffline>();
            vendors.ForEach(x => databaseAutoCompleteOfflines.Add(new VendorAutoCompleteOffline { Address = x.Address, VendorId = x.VendorId, VendorName = x.VendorName }));
            _repository.InsertOrUpdateVendorAutocompleteItems(databaseAutoCompleteOfflines);
        }

        /// <summary>
        /// Returns null, not an empty list, when nothing matches the expression, so callers must
        /// check for null before using the result.
        /// </summary>
        public List<VendorNameAutoCompleteResponce> GetVendorAutoCompleteSearchOffline(string vendorSearchExpression)
        {
            List<VendorAutoCompleteOffline> offlineItems =
                _repository.GetVendorAutocompleteItems(vendorSearchExpression);

            if (offlineItems.Count == 0)
            {
                return null;
            }

            List<VendorNameAutoCompleteResponce> vendorNameAutoComplete = new List<VendorNameAutoCompleteResponce>();
            offlineItems.ForEach(x => vendorNameAutoComplete.Add(new VendorNameAutoCompleteResponce()
            {
                Address = x.Address, VendorId = x.VendorId, VendorName = x.VendorName
            }));
            return vendorNameAutoComplete;
        }

        /// <summary>
        /// Unlinks the document from every quarantine product stored under this server product id
        /// by setting the id to 0 and the name to null. All products are then saved in one batch
        /// call, unlike the per-product updates in the attachment helper below.
        /// </summary>
        public void RemoveAttachmentInfoForProduct(long productId)
        {
            List<QuarantineProduct> products = _repository.GetAllQuarantineProductsByServerProductId(productId);
            products.ForEach(x =>
            {
                x.LinkedDocumentId = 0;
                x.LinkedDocumentName = null;
            });
            _repository.UpdateQuarantineProducts(products);
        }

        /// <summary>
        /// A null or empty input saves nothing. Every row is stamped with the same `isFullSearch`
        /// flag, and `CatalogueName` is stored as `DocumentName`.
        /// </summary>
        public void SaveDocumentSearchItems(List<CatalogueVendor> documents, bool isFullSearch)
        {
            if (documents == null || !documents.Any())
            {
                return;
            }

            List<DocumentSearchOffline> databaseItems = new List<DocumentSearchOffline>();
            documents.ForEach(x => databaseItems.Add(new DocumentSearchOffline()
            {
                IsFullSearch = isFullSearch,
                MaterialId = x.MaterialId,
                VendorId = x.VendorId,
                VendorName = x.VendorName,
                DocumentName = x.CatalogueName,
                DocumentNumber = x.DocumentNumber,
                CasNo = x.CasNo
            }));
            _repository.SaveDocumentSearchResult(databaseItems);
        }

        /// <summary>
        /// Reverses the mapping of `SaveDocumentSearchItems` and reads `CountryName` from the
        /// stored row. No results, whether null or empty, give an empty list, not null.
        /// </summary>
        public List<CatalogueVendor> GetDocumentSearchOffline(SearchDocumentsRequest request)
        {
            var items = _repository.GetDocumentSearchOffline(request);
            if (items == null || items.Count == 0)
            {
                return new List<CatalogueVendor>();
            }

            List<CatalogueVendor> documents = new List<CatalogueVendor>();
            items.ForEach(x => documents.Add(new CatalogueVendor
            {
                MaterialId = x.MaterialId,
                VendorId = x.VendorId,
                VendorName = x.VendorName,
                CountryName = x.CountryName,
                CatalogueName = x.DocumentName,
                DocumentNumber = x.DocumentNumber,
                CasNo = x.CasNo
            }));
            return documents;
        }

        public List<NuclideDataModelScheme> GetNuclides()
        {
            return _repository.GetNuclides();
        }

        public List<Hcode> GetHcodes()
        {
            return _repository.GetHCodes();
        }

        /// <summary>
        /// Copies the ingredient fields one to one into offline rows and saves them in one call; a
        /// null list throws in `Select`. The field set matches the reverse mapping in
        /// `GetUgdIngredientsByNameOffline`.
        /// </summary>
        public void AddOrUpdateIngredients(List<AutoCompleteData> ingredients)
        {
            _repository.AddOrUpdateIngredients(ingredients.Select(x => new UgdIngredientOffline
            {
                MaterialId = x.MaterialId,
                Name = x.Name,
                CasNumber = x.CasNumber,
                CwNumber = x.CwNumber,
                HCodes = x.HCodes,
                MolecularWeight = x.MolecularWeight,
                SynonymName = x.SynonymName,
                RCodes = x.RCodes,
                SpecificGravity = x.SpecificGravity
            }).ToList());
        }

        /// <summary>
        /// Returns the rows matching the name expression as `AutoCompleteData` with the same nine
        /// fields that `AddOrUpdateIngredients` stores.
        /// </summary>
        public List<AutoCompleteData> GetUgdIngredientsByNameOffline(string ingredientNameExpression)
        {
            return _repository.GetUgdIngredientsByNameOffline(ingredientNameExpression).Select(x => new AutoCompleteData
            {
                MaterialId = x.MaterialId,
                Name = x.Name,
                CasNumber = x.CasNumber,
                CwNumber = x.CwNumber,
                HCodes = x.HCodes,
                MolecularWeight = x.MolecularWeight,
                SynonymName = x.SynonymName,
                RCodes = x.RCodes,
                SpecificGravity = x.SpecificGravity
            }).ToList();
        }

        public void DeleteContainersByBarcodes(List<string> barcodes)
        {
            _repository.RemoveContainersByBarcodes(barcodes);
        }

        /// <summary>
        /// Does nothing if no container has this barcode. The timestamp is always overwritten. When
        /// `Coordinate` is null, latitude and longitude are set to null, replacing any earlier
        /// position.
        /// </summary>
        public void UpdateScanInfo(string barcode, Obmevan.SMA.Entities.Source.Inventory.ScanInfo scanInfo)
        {
            var container = _repository.GetBaseContainerByBarcode(barcode);

            if (container == null)
            {
                return;
            }

            container.TimeStamp = scanInfo.ScanDateTime;
            container.Latitude = scanInfo.Coordinate?.Latitude;
            container.Longitude = scanInfo.Coordinate?.Longitude;
            _repository.UpdateContainer(container);
        }

        /// <summary>
        /// Passes every argument straight to the repository, including the `isUnregMadeReg` and
        /// `isRegMadeUnreg` flags. Both initial barcodes default to empty strings.
        /// </summary>
        public void EditProductAndContainerOnDomain(long productIdFromServer, TempProduct tempProduct, TempContainer tempContainer, bool isUnregMadeReg = false, bool isRegMadeUnreg = false, string initialVendorBarcode = "", string initialBarcode = "")
        {
            _repository.EditProductAndContainerOnDomain(productIdFromServer, tempProduct, tempContainer, isUnregMadeReg, isRegMadeUnreg, initialVendorBarcode, initialBarcode);
        }

        /// <summary>
        /// The product is found by its local temp id instead of a server id; the arguments are
        /// passed through unchanged.
        /// </summary>
        public void EditNotSynchedProductAndContainerOnDomain(long localTempProductId, TempProduct tempProduct, TempContainer tempContainer, string initialVendorBarcode = "")
        {
            _repository.EditNotSynchedProductAndContainerOnDomain(localTempProductId, tempProduct, tempContainer, initialVendorBarcode);
        }


        /// <summary>
        /// Looks up a single quarantine product by product id and sets its linked document fields.
        /// If no product is found, nothing is written.
        /// </summary>
        private void UpdateAttachmentFileOnQuarantineProduct(long productId, int documentId, string documentName)
        {
            var productQuarantine = _repository.GetQuarantineProductByProductId(productId);
            if (productQuarantine != null)
            {
                productQuarantine.LinkedDocumentId = documentId;
                productQuarantine.LinkedDocumentName = documentName;
                _repository.UpdateQuarantineProduct(productQuarantine);
            }
        }

        /// <summary>
        /// Every quarantine product under the server product id gets the same document id and name.
        /// Each product is saved with its own repository call, and an empty result writes nothing.
        /// </summary>
        private void UpdateAttachmentFileOnQuarantineProductByServerProductId(long serverProductId, int documentId, string documentName)
        {
            var products = _repository.GetAllQuarantineProductsByServerProductId(serverProductId);
            products.ForEach(x =>
            {
                x.LinkedDocumentId = documentId;
                x.LinkedDocumentName = documentName;
                _repository.UpdateQuarantineProduct(x);
            });
        }

        /// <summary>
        /// Copies folder, owner and status from `updateInvetoryItemInfo` onto `baseContainer`, but
        /// only where they differ. It marks each change on `inventoryItemModel` and returns true if
        /// at least one field changed. It saves nothing itself, so the caller must persist the
        /// container. Example: same folder, different owner, same status leaves only `OwnerId` and
        /// `OwnerName` updated, sets only `IsOwnerChanged`, and returns true.
        /// </summary>
        private bool UpdateFolderOwnerStatusIfNeed(BaseContainer baseContainer, InventoryItemModel inventoryItemModel, UpdateInvetoryItemInfo updateInvetoryItemInfo)
        {
            bool result = false;
            // On a folder change, the full folder path becomes both the container's `FolderName`
            // and the item's `Location`.
            if (baseContainer.FolderId != updateInvetoryItemInfo.FolderId)
            {
                baseContainer.FolderId = updateInvetoryItemInfo.FolderId;
                baseContainer.FolderName = updateInvetoryItemInfo.FolderFullPath;
                inventoryItemModel.Location = updateInvetoryItemInfo.FolderFullPath;
                inventoryItemModel.IsFolderChanged = true;
                result = true;
            }

            if (baseContainer.OwnerId != updateInvetoryItemInfo.OwnerId)
            {
                baseContainer.OwnerId = updateInvetoryItemInfo.OwnerId;
                baseContainer.OwnerName = updateInvetoryItemInfo.OwnerName;
                inventoryItemModel.IsOwnerChanged = true;
                result = true;
            }

            // `ActionId` is compared with and stored into `Status` directly.
            if (baseContainer.Status != updateInvetoryItemInfo.ActionId)
            {
                baseContainer.Status = updateInvetoryItemInfo.ActionId;
                inventoryItemModel.IsStatusChanged = true;
                result = true;
            }
            return result;
        }
    }
}
