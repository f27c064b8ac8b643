/*
 * Resolves a scanned barcode into a prefilled product and container pair for this partial
 * LocalStorage class, or into the folder names that already hold it. Unless unique barcodes are
 * requested, vendor barcodes are searched first in regular, then quarantine, then temp products.
 * After that, container barcodes are searched in the same three stores. The first hit wins, and a
 * miss yields an unregistered quarantine product. Every lookup goes through one shared
 * DataRepository, and CleanProductToPrefilled strips the stored id from found products unless
 * delete mode is on.
 */
using System.Collections.Generic;
using System.Linq;
using Obmevan.SMA.Database;
using Obmevan.SMA.Database.Schema;
using Obmevan.SMA.Database.Schema.Bases;
using Obmevan.SMA.Database.Schema.History;
using Obmevan.SMA.Database.Schema.OfflineMode;
using Obmevan.SMA.Database.Schema.PictogramSql;
using Obmevan.SMA.Database.Schema.Quarantine;
using Obmevan.SMA.Database.Schema.Search;
using Obmevan.SMA.Database.Schema.Temp;
using Obmevan.SMA.Entities.Health;
using Obmevan.SMA.Entities.Source.Countries;
using Obmevan.SMA.Entities.Source.Folders;
using Obmevan.SMA.Core.Interfaces;
using Obmevan.SMA.Core.Repositories;
using Obmevan.SMA.Entities.Source.Items;
using Obmevan.SMA.Entities.Source.BaseEntities;
using Obmevan.SMA.Entities.Source.TempContainers;
using Obmevan.SMA.Entities.Source.Product;
using Obmevan.SMA.Entities.Source.Browser;
using Obmevan.SMA.Entities.Source.Regulations;
using Obmevan.SMA.Entities.Source.Quarantine;
using Obmevan.SMA.Entities.Source.Ugd;
using Obmevan.SMA.Entities.Source.HealthCuries;
using Obmevan.SMA.Entities.Source.Docs;
using Obmevan.SMA.Database.Schema.Schedule;
using Obmevan.SMA.Entities.Source.Schedule;
using Obmevan.SMA.Entities.Source.Schedule.EditSwmsForm;
using Obmevan.SMA.Entities.Source.Setting;
using Obmevan.SMA.Entities.Source.Signature;
using Obmevan.SMA.Entities.Source.CurieCacheSettings;
using Obmevan.SMA.Entities.Source.SwmsRisk;
using Obmevan.SMA.Database.Schema.Protocol;
using Obmevan.SMA.Entities.Source.ProtocolForm;
using Obmevan.SMA.Core.Storage;
using Obmevan.SMA.Core.LocalLogger;
using Obmevan.SMA.Entities.Source.HealthCurieAnalytics;
using Obmevan.SMA.Entities.Source.Protocols;
using Obmevan.SMA.Entities.Source.Roles;
using Obmevan.SMA.Core.Synchronizations.WebApi.CleaningRequests;
using Obmevan.SMA.Entities.Source.Owners;

namespace Obmevan.SMA.BL
{
    public partial class LocalStorage : ILocalStorage
    {
        /// <summary>
        /// A single repository per LocalStorage instance, shared by every lookup and by the local
        /// helper functions below.
        /// </summary>
        private readonly DataRepository _repository = new DataRepository();

        /// <summary>
        /// Returns at the first store that matches, so regular data shadows quarantine data and
        /// quarantine data shadows temp data. With isUseUniq set, the vendor-barcode stage is
        /// skipped and only container barcodes are matched. In delete mode the result may hold only
        /// FolderNamesWhereContainerPresented, with no Product or Container.
        /// </summary>
        private SearchUserInputResult FindPrefiledDataByBarcode(string barcode, int folderId, string folderName, bool isUseUniq, bool isRequestFromMultiScannerManager = false, bool isDeleteModeEnabled = false)
        {
            BaseProduct product;

            // Vendor-barcode stage: the scanned code is treated as a product's vendor barcode
            // rather than a container's own barcode.
            if (!isUseUniq)
            {
                product = _repository.GetProductByVendorBarcode(barcode);
                if (product != null)
                {
                    // Runs before the result is built, so outside delete mode the new Container
                    // below gets a null ProductId and the product's Quantity becomes 1.
                    if (!isDeleteModeEnabled) CleanProductToPrefilled(product);

                    // In delete mode, gathers this product's containers whose barcode equals its
                    // vendor barcode; outside delete mode the list stays null and is never read.
                    var containersWhereContainerPresented = isDeleteModeEnabled ? _repository.GetContainersByProductId(product.ProductId).Where(x => x.Barcode == product.VendorBarcode).ToList() : null;
                    if (isDeleteModeEnabled)
                    {
                        // The helper appends containers of other products sharing the same vendor
                        // barcode to this list and returns one folder name per container.
                        // Duplicates are kept, so two containers in one folder give that name
                        // twice.
                        var templateNames = ListOfTemplateNames(containersWhereContainerPresented, null);
                        if (templateNames.Count > 0)
                        {
                            // Any match stops the lookup here, returning only the folder names
                            // with IsEditExist set and leaving Product and Container null.
                            return new SearchUserInputResult
                            {
                                FolderNamesWhereContainerPresented = templateNames,
                                IsEditExist = true
                            };
                        }
                    }
                    // Stays null outside delete mode, so the result falls back to a fresh
                    // container bound to the requested folder.
                    var container = isDeleteModeEnabled ? containersWhereContainerPresented.FirstOrDefault(x => x.Barcode == product.VendorBarcode) : null;
                    // IsEditExist and IsProductContainerPairShouldBeCreated both follow the
                    // multi-scanner flag. IsVendorBarcodeScanned marks that the match came from a
                    // product's vendor barcode rather than a container barcode.
                    return new SearchUserInputResult
                    {
                        Product = product,
                        Container = container ?? new Container
                        {
                            FolderId = folderId,
                            FolderName = folderName,
                            ProductId = product.ProductId
                        },
                        IsEditExist = isRequestFromMultiScannerManager || container != null,
                        IsVendorBarcodeScanned = true,
                        ScannedBarcode = barcode,
                        IsProductContainerPairShouldBeCreated = isRequestFromMultiScannerManager,
                    };
                }

                // Reached only when no regular product carries this vendor barcode; the quarantine
                // branch mirrors the regular one using quarantine containers.
                product = _repository.GetQuarantineProductByVendorBarcode(barcode);
                if (product != null)
                {
                    if (!isDeleteModeEnabled) CleanProductToPrefilled(product);

                    // Quarantine product ids are nullable; GetValueOrDefault turns a missing id
                    // into 0 for the container query.
                    var listWithTemplateForQ = isDeleteModeEnabled ? _repository.GetAllQuarantineContainersByProductId(product.ProductId.GetValueOrDefault()).Where(x => x.Barcode == product.VendorBarcode).ToList() : null;
                    // The helper appends to listWithTemplateForQ itself, because the list is
                    // passed by reference. The folder names returned below therefore include
                    // containers of other quarantine products as well.
                    if (isDeleteModeEnabled && ListOfQuarantineTemplateNames(listWithTemplateForQ, null).Count > 0)
                    {
                        return new SearchUserInputResult
                        {
                            FolderNamesWhereContainerPresented = listWithTemplateForQ.Select(x => x.FolderName).ToList(),
                            IsEditExist = true
                        };
                    }
                    var container = isDeleteModeEnabled ? listWithTemplateForQ.FirstOrDefault(x => x.Barcode == product.VendorBarcode) : null;
                    return new SearchUserInputResult
                    {
                        Product = product,
                        Container = container ?? new QuarantineContainer
                        {
                            FolderId = folderId,
                            FolderName = folderName,
                            ProductId = product.ProductId
                        },
                        IsEditExist = isRequestFromMultiScannerManager || container != null,
                        IsVendorBarcodeScanned = true,
                        ScannedBarcode = barcode,
                        IsProductContainerPairShouldBeCreated = isRequestFromMultiScannerManager,
                    };
                }

                // Last vendor-barcode store; same flow as the quarantine branch but over temp
                // products and TempContainer.
                product = _repository.GetTempProductByVendorBarcode(barcode);
                if (product != null)
                {
                    if (!isDeleteModeEnabled) CleanProductToPrefilled(product);

                    // Same as the quarantine case: a null temp ProductId becomes 0 for the
                    // container query.
                    var listWithTemplateForT = isDeleteModeEnabled ? _repository.GetAllTempContainersByProductId(product.ProductId.GetValueOrDefault()).Where(x => x.Barcode == product.VendorBarcode).ToList() : null;
                    if (isDeleteModeEnabled && ListOfTempTemplateNames(listWithTemplateForT, null).Count > 0)
                    {
                        return new SearchUserInputResult
                        {
                            FolderNamesWhereContainerPresented = listWithTemplateForT.Select(x => x.FolderName).ToList(),
                            IsEditExist = true
                        };
                    }
                    var container = isDeleteModeEnabled ? listWithTemplateForT.FirstOrDefault(x => x.Barcode == product.VendorBarcode) : null;
                    return new SearchUserInputResult
                    {
                        Product = product,
                        Container = container ?? new TempContainer
                        {
                            FolderId = folderId,
                            FolderName = folderName,
                            ProductId = product.ProductId
                        },
                        IsEditExist = isRequestFromMultiScannerManager || container != null,
                        IsVendorBarcodeScanned = true,
                        ScannedBarcode = barcode,
                        IsProductContainerPairShouldBeCreated = isRequestFromMultiScannerManager,
                    };
                }

            }

            // Container-barcode stage, reached in every mode when no vendor-barcode match returned
            // earlier. The product is loaded through the matched container's ProductId.
            BaseContainer containerSearch = _repository.GetContainerByBarcode(barcode);
            if (containerSearch != null)
            {
                product = _repository.GetProductByProductId(containerSearch.ProductId);
                // Cleaned only after the product is loaded, so the lookup above still used the
                // stored ProductId.
                if (!isDeleteModeEnabled) CleanProductToPrefilled(product);

                // The folder-name check runs only in delete mode and only when the global
                // unique-barcode setting is off.
                if (isDeleteModeEnabled && !ApplicationSettings.UseUniqueBarcodes)
                {
                    var containersWithTemplate = _repository.GetContainersByProductId(product.ProductId).Where(x => x.Barcode == product.VendorBarcode).ToList();
                    // Passing the vendor barcode switches the helper's mode. It collects
                    // containers of every product with that vendor barcode, the current one
                    // included, whose own barcode equals the scanned code.
                    var templateList = ListOfTemplateNames(containersWithTemplate, product.VendorBarcode);
                    if (templateList.Count > 0)
                    {
                        return new SearchUserInputResult
                        {
                            FolderNamesWhereContainerPresented = templateList,
                            IsEditExist = true
                        };
                    }
                }
                // Unlike the vendor stage, the new container carries the scanned barcode, and
                // IsVendorBarcodeScanned stays false. IsEditExist here depends only on the
                // multi-scanner flag.
                return new SearchUserInputResult
                {
                    Product = product,
                    Container = new Container
                    {
                        FolderId = folderId,
                        FolderName = folderName,
                        Barcode = barcode,
                        ProductId = product.ProductId
                    },
                    IsEditExist = isRequestFromMultiScannerManager,
                    ScannedBarcode = barcode,
                    IsProductContainerPairShouldBeCreated = isRequestFromMultiScannerManager,
                };
            }

            // Quarantine container lookup, tried only after regular containers miss; mirrors the
            // regular branch.
            containerSearch = _repository.GetQuarantineContainerByBarcode(barcode);
            if (containerSearch != null)
            {
                product = _repository.GetQuarantineProductById(containerSearch.ProductId);
                if (!isDeleteModeEnabled) CleanProductToPrefilled(product);

                // Same delete-mode gate as the regular branch, using the quarantine helper and
                // quarantine product ids.
                if (isDeleteModeEnabled && !ApplicationSettings.UseUniqueBarcodes)
                {
                    var listWithTemplateForQ = _repository.GetAllQuarantineContainersByProductId(product.ProductId.GetValueOrDefault()).Where(x => x.Barcode == product.VendorBarcode).ToList();
                    if (ListOfQuarantineTemplateNames(listWithTemplateForQ, product.VendorBarcode).Count > 0)
                    {
                        return new SearchUserInputResult
                        {
                            FolderNamesWhereContainerPresented = listWithTemplateForQ.Select(x => x.FolderName).ToList(),
                            IsEditExist = true
                        };
                    }
                }
                return new SearchUserInputResult
                {
                    Product = product,
                    Container = new QuarantineContainer
                    {
                        FolderId = folderId,
                        FolderName = folderName,
                        Barcode = barcode,
                        ProductId = product.ProductId
                    },
                    IsEditExist = isRequestFromMultiScannerManager,
                    ScannedBarcode = barcode,
                    IsProductContainerPairShouldBeCreated = isRequestFromMultiScannerManager,
                };
            }

            // Temp container lookup, the last store searched before falling back.
            containerSearch = _repository.GetTempContainerByBarcode(barcode);
            if (containerSearch != null)
            {
                product = _repository.GetTempProductByProductId(containerSearch.ProductId);
                if (!isDeleteModeEnabled) CleanProductToPrefilled(product);

                if (isDeleteModeEnabled && !ApplicationSettings.UseUniqueBarcodes)
                {
                    var listWithTemplateForT = _repository.GetAllTempContainersByProductId(product.ProductId.GetValueOrDefault()).Where(x => x.Barcode == product.VendorBarcode).ToList();
                    if (ListOfTempTemplateNames(listWithTemplateForT, product.VendorBarcode).Count > 0)
                    {
                        return new SearchUserInputResult
                        {
                            FolderNamesWhereContainerPresented = listWithTemplateForT.Select(x => x.FolderName).ToList(),
                            IsEditExist = true
                        };
                    }
                }
                return new SearchUserInputResult
                {
                    Product = product,
                    Container = new TempContainer
                    {
                        FolderId = folderId,
                        FolderName = folderName,
                        Barcode = barcode,
                        ProductId = product.ProductId
                    },
                    IsEditExist = isRequestFromMultiScannerManager,
                    ScannedBarcode = barcode,
                    IsProductContainerPairShouldBeCreated = isRequestFromMultiScannerManager,
                };
            }

            // Nothing matched anywhere. A new quarantine product is built with no vendor barcode
            // and a quantity of 1, and NonRegisteredContainer marks it as unknown to every store.
            var product1 = new QuarantineProduct
            {
                FolderId = folderId,
                VendorBarcode = null,
                Quantity = 1,
                NonRegisteredContainer = true
            };
            // The fallback container keeps the scanned barcode, and IsEditExist keeps its default,
            // so the multi-scanner flag has no effect on this path.
            return new SearchUserInputResult
            {
                ScannedBarcode = barcode,
                Product = product1,
                Container = new QuarantineContainer
                {
                    FolderId = folderId,
                    FolderName = folderName,
                    Barcode = barcode
                }
            };

            // Local function capturing barcode and the current value of product, so it must run
            // only after product is assigned. Listed containers come first; a null list becomes a
            // fresh one.
            List<string> ListOfTemplateNames(List<Container> listOfContainers, string vendorBarcode)
            {
                if (listOfContainers == null) listOfContainers = new List<Container>();
                // A null vendorBarcode means the lookup key is the scanned barcode itself;
                // otherwise the product's vendor barcode is used.
                foreach (var productId in _repository.GetProductIdsByVendorBarcode(vendorBarcode ?? barcode))
                {
                    // With vendorBarcode null the current product is skipped because its
                    // containers were already passed in. With a vendorBarcode every product id is
                    // included.
                    if (productId != product.ProductId || vendorBarcode != null)
                    {
                        // The barcode filter flips with the mode. For example, with vendorBarcode
                        // "V" and scanned "C", containers whose barcode is "C" are taken; with
                        // vendorBarcode null they must equal product.VendorBarcode.
                        listOfContainers.AddRange(_repository.GetContainersByProductId(productId).Where(x => x.Barcode == (vendorBarcode != null ? barcode : product.VendorBarcode)).ToList());
                    }
                }
                List<string> templateNames = new List<string>();
                foreach (var c in listOfContainers)
                {
                    templateNames.Add(c.FolderName);
                }

                return templateNames;
            }

            // Same algorithm as ListOfTemplateNames over quarantine product ids and
            // QuarantineContainer records.
            List<string> ListOfQuarantineTemplateNames(List<QuarantineContainer> listOfQContainers, string vendorBarcode)
            {
                if (listOfQContainers == null) listOfQContainers = new List<QuarantineContainer>();
                foreach (var productId in _repository.GetQuarantineProductIdsByVendorBarcode(vendorBarcode ?? barcode))
                {
                    if (productId != product.ProductId || vendorBarcode != null)
                    {
                        listOfQContainers.AddRange(_repository.GetAllQuarantineContainersByProductId(productId).Where(x => x.Barcode == (vendorBarcode != null ? barcode : product.VendorBarcode)).ToList());
                    }
                }
                List<string> templateNames = new List<string>();
                foreach (var c in listOfQContainers)
                {
                    templateNames.Add(c.FolderName);
                }

                return templateNames;
            }

            // Same algorithm as ListOfTemplateNames over temp product ids and TempContainer
            // records.
            List<string> ListOfTempTemplateNames(List<TempContainer> listOfTContainers, string vendorBarcode)
            {
                if (listOfTContainers == null) listOfTContainers = new List<TempContainer>();
                foreach (var productId in _repository.GetTempProductIdsByVendorBarcode(vendorBarcode ?? barcode))
                {
                    if (productId != product.ProductId || vendorBarcode != null)
                    {
                        listOfTContainers.AddRange(_repository.GetAllTempContainersByProductId(productId).Where(x => x.Barcode == (vendorBarcode != null ? barcode : product.VendorBarcode)).ToList());
                    }
                }
                List<string> templateNames = new List<string>();
                foreach (var c in listOfTContainers)
                {
                    templateNames.Add(c.FolderName);
                }

                return templateNames;
            }
        }

        /// <summary>
        /// Turns a stored product into a template for a new entry; a null product is ignored.
        /// </summary>
        private void CleanProductToPrefilled(BaseProduct product)
        {
            if (product == null) return;

            // Clearing the id before the caller builds its container means any ProductId copied
            // from this product afterwards is null.
            product.ProductId = null;
            product.Quantity = 1;
        }
    }
}
