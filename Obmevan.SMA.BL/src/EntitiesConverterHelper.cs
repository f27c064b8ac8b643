/*
 * Converts product data between the server models and the database rows for main, quarantine and
 * draft products, and builds slash-separated folder paths from a folder dictionary. In the
 * server-to-database direction, models are flattened into product rows plus one combined container
 * list, and each container row is tied back to its product by ProductId. In the database-to-server
 * direction, one product is paired with one container per call. Most conversions are handed to the
 * LocalStorage instance held in a field. The draft path first copies its rows into the stored
 * types and then reuses the main conversion.
 */
using System.Collections.Generic;
using System.Linq;
using Obmevan.SMA.Core.Interfaces;
using Obmevan.SMA.Database;
using Obmevan.SMA.Database.Schema;
using Obmevan.SMA.Database.Schema.Quarantine;
using Obmevan.SMA.Database.Schema.Temp;
using Obmevan.SMA.Entities.Source.Enums;
using Obmevan.SMA.Entities.Source.Sisot;
using Newtonsoft.Json;
using Container = Obmevan.SMA.Database.Schema.Container;

namespace Obmevan.SMA.BL
{
    public class EntitiesConverterHelper : IEntitiesConverterHelper
    {
        private readonly DataRepository _repository = new DataRepository();
        /// <summary>
        /// Receives the main-product and quarantine conversions that this class delegates.
        /// </summary>
        private readonly LocalStorage _localStorage = new LocalStorage();

        #region Main Product

        /// <summary>
        /// Преобразование продукта приходящего с сервера в продуктовую модель БД и контейнер
        /// </summary>
        /// <param name="productModel">Продукт с сервера</param>
        /// <param name="containers">Контейнеры для БД</param>
        /// <returns></returns>
        public List<Product> ConvertProductModelToProductAndContainers(IEnumerable<ProductModel> productModel, out List<Container> containers)
        {
            var products = new List<Product>();
            containers = new List<Container>();

            // A null input gives an empty product list and an empty container list, never null, so
            // callers can iterate both without checks.
            if (productModel == null)
            {
                return products;
            }

            foreach (var product in productModel)
            {
                // The enum-typed properties are stored as their int values, so the stored number
                // changes if an enum's member values are renumbered.
                products.Add(new Product
                {
                    MaterialName = product.MaterialName,
                    MaterialId = product.MaterialId,
                    CatalogueName = product.CatalogueName,
                    CatalogueNumber = product.CatalogueNumber,
                    PartNumber = product.PartNumber,
                    PartNumberId = product.PartNumberId,
                    Quantity = product.Quantity,
                    Volume = product.Volume,
                    VolumeUnit = product.VolumeUnit,
                    UnitSystem = product.UnitSystem,
                    ExternalUrl = product.ExternalUrl,
                    ProductId = product.ProductId,
                    VendorId = product.VendorId,
                    VendorName = product.VendorName,
                    Pressure = (int)product.Pressure,
                    Temperature = (int)product.Temperature,
                    SaraType = (int)product.SaraType,
                    SolidForm = (int)product.SolidForm,
                    Cas = product.Cas,
                    Price = product.Price,
                    Currency = product.Currency,
                    AggregateState = (int)product.AggregateState,
                    ContainerType = product.ContainerType,
                    VendorAddress = product.VendorAddress,
                    VendorCountryName = product.VendorCountryName,
                    VendorCountryId = product.VendorCountryId,
                });

                if (product.Containers != null)
                {
                    // Containers from every product go into the same out list, so the only link
                    // back to their product is the ProductId copied from the enclosing product; a
                    // product with null Containers adds nothing.
                    containers.AddRange(product.Containers.Select(container => new Container
                    {
                        ProductId = product.ProductId,
                        OwnerId = container.OwnerId,
                        FolderId = container.FolderId,
                        Latitude = container.Latitude,
                        Longitude = container.Longitude,
                        TimeStamp = container.ScanTimeStamp,
                        FolderName = container.FolderName,
                        OwnerName = container.OwnerName,
                        Barcode = container.Barcode,
                        ExpireDate = container.ExpireDate,
                        ContainerId = container.ContainerId,
                        DeliveryDate = container.DeliveryDate,
                        GenerationRule = container.GenerationRule.ToString(),
                        IsFromStocktake = container.IsFromStocktake,
                        IsSetAside = container.IsSetAside,
                        Note = container.Note,
                        OrderNumber = container.OrderNumber,
                        Status = (int)container.Status,
                    }));
                }
            }

            return products;
        }

        /// <summary>
        /// The conversion LocalStorage makes: the product with the one container passed in.
        /// </summary>
        public ProductModel ConvertProductAndContainerToProductModel(Product product, Container container)
        {
            return _localStorage.ConvertProductAndContainerToProductModel(product, container);
        }

        /// <summary>
        /// A draft maps as a stored product and container would; its barcode is the user's own, as
        /// LocalStorage's draft-to-quarantine conversion sets it.
        /// </summary>
        public ProductModel ConvertTempProductAndTempContainerToProductModel(TempProduct tempProduct, TempContainer tempContainer)
        {
            if (tempProduct == null)
            {
                return new ProductModel();
            }
            // Properties are copied by name through a JSON round trip, so only properties whose
            // names match in both types carry over.
            var container = JsonConvert.DeserializeObject<Container>(JsonConvert.SerializeObject(tempContainer));
            // The copied value is replaced so the model reports a user-chosen barcode rather than
            // whatever the draft row held.
            container.GenerationRule = BarcodeGenerationRule.UserAlias.ToString();
            var model = ConvertProductAndContainerToProductModel(JsonConvert.DeserializeObject<Product>(JsonConvert.SerializeObject(tempProduct)), container);
            // The linked document fields are set after the conversion, and a missing document id
            // becomes 0.
            model.LinkedDocumentId = tempProduct.LinkedDocumentId.GetValueOrDefault();
            model.LinkedDocumentName = tempProduct.LinkedDocumentName;
            return model;
        }

        #endregion Main Product

        #region Quarantine Product

        /// <summary>
        /// LocalStorage's quarantine conversion for each model; all containers go into one flat list.
        /// </summary>
        public List<QuarantineProduct> ConvertQuarantineProductModelToQuarantineProductAndQuarantineContainers(IEnumerable<QuarantineProductModel> productModel, out List<QuarantineContainer> containers)
        {
            var products = new List<QuarantineProduct>();
            containers = new List<QuarantineContainer>();
            if (productModel == null)
            {
                return products;
            }

            foreach (var model in productModel)
            {
                // Each model's containers are appended in model order, so the flat list follows
                // the order of the products returned.
                products.Add(_localStorage.ConvertQuarantineProductModelToQuarantineProductAndQuarantineContainers(model, out var modelContainers));
                containers.AddRange(modelContainers);
            }

            return products;
        }

        /// <summary>
        /// Pairs one quarantine product with one of its containers through LocalStorage, as the
        /// main-product conversion does.
        /// </summary>
        public QuarantineProductModel ConvertQuarantineProductAndQuarantineContainersToQuarantineProductModel(QuarantineProduct quarantineProduct, QuarantineContainer quarantineContainer)
        {
            return _localStorage.ConvertProductAndContainerToQuarantineProductModel(quarantineProduct, quarantineContainer);
        }

        #endregion Quarantine Product

        #region Support

        public string GetFolderPathById(int? nullubleId, Dictionary<int, NodeModel> foldersDict)
        {
            var folderNode = new NodeModel();
            var folders = new List<string>();

            // A null id gives an empty string; an id of 0 also gives an empty string, because the
            // loop never runs and no titles are joined.
            if (!nullubleId.HasValue)
            {
                return string.Empty;
            }

            var id = nullubleId.Value;
            var isFirst = true;
            // Walks from the given folder up through ParentId links and collects titles from child
            // to root; a ParentId of 0 ends the walk.
            while (id != 0)
            {
                if (foldersDict.ContainsKey(id))
                {
                    folderNode = foldersDict[id];
                }
                else if (!isFirst)
                {
                    folderNode = null;
                }

                isFirst = false;

                if (folderNode != null)
                {
                    folders.Add(folderNode.Title);
                    id = folderNode.ParentId;
                }
                else
                {
                    id = 0;
                }
            }

            // The titles are reversed into root-first order. For example, {3: Title "Lab",
            // ParentId 1} and {1: Title "Site", ParentId 0} with id 3 collect ["Lab", "Site"] and
            // return "Site/Lab".
            return string.Join("/", folders.ToArray().Reverse());
        }

        #endregion
    }
}
