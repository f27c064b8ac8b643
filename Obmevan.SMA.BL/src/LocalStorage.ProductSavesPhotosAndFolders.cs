/*
 * Converts temporary and quarantine database rows into QuarantineProductModel objects, stores
 * product models from the server in the local tables, and passes photo, folder, owner, country and
 * deleted-barcode storage on to _repository. Both server save paths follow the same order: split
 * each model into a product and its containers, optionally align existing rows that share the
 * server id, write the whole batch in a single repository call, and then handle outsider barcodes
 * for the first model's folder. SaveTempProduct chains ids: the saved product's id goes onto the
 * container, and the saved container's id goes onto the photo rows. SaveOwners also keeps the
 * owner list in AllOwners.
 */
namespace Obmevan.SMA.BL
{
	using AutoMapper;
	using Obmevan.SMA.Core.Interfaces;
	using Obmevan.SMA.Database;
	using Obmevan.SMA.Database.Schema;
	using Obmevan.SMA.Database.Schema.Bases;
	using Obmevan.SMA.Database.Schema.Quarantine;
	using Obmevan.SMA.Database.Schema.Temp;
	using Obmevan.SMA.Entities.Source.Enums;
	using Obmevan.SMA.Entities.Source.Folders;
	using Obmevan.SMA.Entities.Source.Sisot;
	using Obmevan.SMA.Entities.Source.Ugd.Data;
	using Newtonsoft.Json;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public partial class LocalStorage : ILocalStorage
	{
		/// <summary>
		/// Builds a quarantine model from one temporary product row and one temporary container
		/// row. A null product returns a new, empty model at once, so no fields are copied and no
		/// container is added. Otherwise the product fields are copied one by one, and the
		/// container becomes the model's only entry in Containers.
		/// </summary>
		public QuarantineProductModel ConvertTempProductAndTempContainersToQuarantineProductModel(TempProduct tempProduct, TempContainer tempContainer)
		{
			var quarantineData = new QuarantineProductModel();
			if (tempProduct == null)
			{
				return quarantineData;
			}
			quarantineData.CatalogueName = tempProduct.CatalogueName;
			quarantineData.CatalogueNumber = tempProduct.CatalogueNumber;
			quarantineData.Quantity = tempProduct.Quantity;
			quarantineData.Volume = tempProduct.Volume;
			quarantineData.VolumeUnit = tempProduct.VolumeUnit;
			quarantineData.UnitSystem = tempProduct.UnitSystem;
			quarantineData.ProductId = tempProduct.ProductId;
			quarantineData.VendorId = tempProduct.VendorId;
			quarantineData.VendorName = tempProduct.VendorName;
			quarantineData.Price = tempProduct.Price;
			quarantineData.Cas = tempProduct.Cas;
			quarantineData.Currency = tempProduct.Currency;
			// Integer columns are cast straight to enums, and a C# cast does not check the value,
			// so a stored number with no matching member gives an unnamed enum value instead of an
			// exception.
			quarantineData.AggregateState = (PhysicalState)tempProduct.AggregateState;
			quarantineData.ContainerType = tempProduct.ContainerType;
			// UgdData is stored as JSON text and turned back into an object here. A null column
			// stays null and is never passed to the deserializer.
			quarantineData.UgdData = tempProduct.UgdData != null? JsonConvert.DeserializeObject<UgdData>(tempProduct.UgdData) : null; 
			quarantineData.VendorAddress = tempProduct.VendorAddress;
			quarantineData.VendorBarcode = tempProduct.VendorBarcode;
			quarantineData.VendorCountryName = tempProduct.VendorCountryName;
			quarantineData.VendorCountryId = tempProduct.VendorCountryId;
			quarantineData.Temperature = (WeatherConditionsTemperature)tempProduct.Temperature;
			quarantineData.Pressure = (WeatherConditionsPressure)tempProduct.Pressure;
			quarantineData.SolidForm = (SolidForm)tempProduct.SolidForm;
			quarantineData.SaraType = (SaraContainerTypes)tempProduct.SaraType;
			quarantineData.NonChemical = tempProduct.IsNonChemical;
			quarantineData.IsSelfRegistration = tempProduct.IsSelfReg;
			quarantineData.IsRadioisatope = tempProduct.IsRadioisatope;
			quarantineData.Activity = tempProduct.Activity;
			quarantineData.ActivityUnits = tempProduct.ActivityUnits;
			quarantineData.HalfLife = tempProduct.HalfLife;
			quarantineData.NuclideId = tempProduct.NuclideId;
			quarantineData.NuclideName = tempProduct.NuclideName;
			quarantineData.NuclideFullName = tempProduct.NuclideFullName;
			quarantineData.Isotope = tempProduct.Isotope;
			quarantineData.RadiotoxicityGroup = tempProduct.RadiotoxicityGroup;
			quarantineData.ReferenceDate = tempProduct.ReferenceDate;
			quarantineData.IsBiologicals = tempProduct.IsBiologicals;
			quarantineData.IsRiskGroupOrganism = tempProduct.IsRiskGroupOrganism;
			quarantineData.IsGmo = tempProduct.IsGmo;
			quarantineData.IsSsba = tempProduct.IsSsba;
			quarantineData.IsSubjectToQuarantine = tempProduct.IsSubjectToQuarantine;
			// The stored document id is nullable, so a row with no linked document gives 0 here.
			quarantineData.LinkedFileId = tempProduct.LinkedDocumentId.GetValueOrDefault();
			quarantineData.LinkedFileName = tempProduct.LinkedDocumentName;
			quarantineData.FolderId = tempProduct.FolderId;

			// The temporary container's id goes into LocalContainerId, not ContainerId, and
			// GenerationRule is always UserAlias whatever the row holds. The quarantine version
			// below fills ContainerId and reads the rule from the row.
			var containerModel = new QuarantineContainerModel
			{
				LocalContainerId = tempContainer.ContainerId,
				Latitude = tempContainer.Latitude.GetValueOrDefault(),
				Longitude = tempContainer.Longitude.GetValueOrDefault(),
				ScanTimeStamp = tempContainer.TimeStamp,
				Barcode = tempContainer.Barcode,
				Rfid = tempContainer.Rfid,
				DeliveryDate = tempContainer.DeliveryDate,
				ExpireDate = tempContainer.ExpireDate,
				Status = (ContainerStateEnum)tempContainer.Status,
				OwnerId = tempContainer.OwnerId,
				OwnerName = tempContainer.OwnerName,
				FolderId = tempContainer.FolderId,
				FolderName = tempContainer.FolderName,
				IsSetAside = tempContainer.IsSetAside,
				GenerationRule = BarcodeGenerationRule.UserAlias,
				IsFromStocktake = tempContainer.IsFromStocktake,
				Note = tempContainer.Note,
				OrderNumber = tempContainer.OrderNumber
			};
			// A new single-item list replaces whatever Containers held, so the result always has
			// exactly one container.
			quarantineData.Containers = new List<QuarantineContainerModel>() { containerModel };
			return quarantineData;
		}

		/// <summary>
		/// Does the same job for rows already in the quarantine tables. There is no null check, so
		/// both arguments must be non-null. This version copies ExternalUrl, which the temporary
		/// version does not, and it does not copy the radioisotope, biological, quarantine-flag or
		/// self-registration fields that the temporary version sets.
		/// </summary>
		public QuarantineProductModel ConvertProductAndContainerToQuarantineProductModel(QuarantineProduct product, QuarantineContainer container)
		{
			var quarantineData = new QuarantineProductModel();

			quarantineData.AggregateState = (PhysicalState)product.AggregateState;
			quarantineData.Cas = product.Cas;
			quarantineData.CatalogueName = product.CatalogueName;
			quarantineData.CatalogueNumber = product.CatalogueNumber;
			quarantineData.ContainerType = product.ContainerType;
			quarantineData.Currency = product.Currency;
			quarantineData.ExternalUrl = product.ExternalUrl;
			quarantineData.Pressure = (WeatherConditionsPressure)product.Pressure;
			quarantineData.Price = product.Price;
			quarantineData.ProductId = product.ProductId;
			quarantineData.Quantity = product.Quantity;
			quarantineData.SaraType = (SaraContainerTypes)product.SaraType;
			quarantineData.SolidForm = (SolidForm)product.SolidForm;
			quarantineData.Temperature = (WeatherConditionsTemperature)product.Temperature;
			quarantineData.UnitSystem = product.UnitSystem;
			quarantineData.VendorAddress = product.VendorAddress;
			quarantineData.VendorCountryId = product.VendorCountryId;
			quarantineData.VendorCountryName = product.VendorCountryName;
			quarantineData.VendorId = product.VendorId;
			quarantineData.VendorName = product.VendorName;
			quarantineData.Volume = product.Volume;
			quarantineData.VolumeUnit = product.VolumeUnit;
			quarantineData.LinkedFileId = product.LinkedDocumentId.GetValueOrDefault();
			quarantineData.LinkedFileName = product.LinkedDocumentName;
			quarantineData.UgdData = product.UgdData != null? JsonConvert.DeserializeObject<UgdData>(product.UgdData) : null; 
			quarantineData.VendorBarcode = product.VendorBarcode;
			quarantineData.FolderId = product.FolderId;
			quarantineData.Containers = new List<QuarantineContainerModel>
			{
				new QuarantineContainerModel
				{
				    // GenerationRule is stored as the enum member's name and read back with
				    // Enum.Parse. Per the .NET API, a name that matches no member throws
				    // ArgumentException and a null value throws ArgumentNullException, so either
				    // one stops the conversion.
				    Barcode = container.Barcode,
				    Rfid = container.Rfid,
				    ContainerId = container.ContainerId,
				    DeliveryDate = container.DeliveryDate,
				    ExpireDate = container.ExpireDate,
				    FolderId = container.FolderId,
				    FolderName = container.FolderName,
				    GenerationRule = (BarcodeGenerationRule)Enum.Parse(typeof(BarcodeGenerationRule), container.GenerationRule),
				    IsFromStocktake = container.IsFromStocktake,
				    IsSetAside = container.IsSetAside,
				    Latitude = container.Latitude.GetValueOrDefault(),
				    Longitude = container.Longitude.GetValueOrDefault(),
				    Note = container.Note,
				    OrderNumber = container.OrderNumber,
				    OwnerId = container.OwnerId,
				    OwnerName = container.OwnerName,
				    ScanTimeStamp = container.TimeStamp,
				    Status = (ContainerStateEnum)container.Status
				}
			};
			return quarantineData;
		}

		/// <summary>
		/// Moves each listed container to newProductId through one repository call per barcode. It
		/// differs from UpdateProductIdOfExistingContainers only in passing true as the last
		/// argument. An empty list does nothing.
		/// </summary>
		public void UpdateProductOfExistingCOntainersAndSwapTypes(List<string> listOFBarcodes, long newProductId, bool isUnreg, int folderId)
		{
			foreach (var barcode in listOFBarcodes)
			{
				_repository.UpdateProductIdOfExistingContainer(barcode, newProductId, isUnreg, folderId, true);
			}
		}

		/// <summary>
		/// Works the same way as the method above but passes false as the last repository argument.
		/// </summary>
		public void UpdateProductIdOfExistingContainers(List<string> listOFBarcodes, long newProductId, bool isUnreg, int folderId)
		{
			foreach (var barcode in listOFBarcodes)
			{
				_repository.UpdateProductIdOfExistingContainer(barcode, newProductId, isUnreg, folderId, false);
			}
		}

		/// <summary>
		/// Writes server product models into the local product tables. A null or empty input
		/// returns before any table is cleared, so an empty sync result never erases the local
		/// data.
		/// </summary>
		public void SaveProductModel(IEnumerable<ProductModel> productModels, bool needClearTables, bool isSystemOfProductsEqualizationShouldBeUsed, long previousProductIdFromServer = 0, string barcodeToCheckOutsiders = "")
		{
			if (productModels == null || !productModels.Any())
			{
				return;
			}

			if (needClearTables)
			{
				// Clearing covers both the Products and Temp tables, so any temporary rows are
				// removed together with the synced products.
				_repository.ClearAllProductsAndContainers(ProductTableType.Products);
				_repository.ClearAllProductsAndContainers(ProductTableType.Temp);
			}

			// Each converted product is a dictionary key, and its containers are the value.
			// Building everything in memory first lets the whole batch go to the repository in one
			// save.
			IDictionary<Product, List<Container>> productWithContainers = new Dictionary<Product, List<Container>>();
			foreach (var productModel in productModels)
			{
				List<Container> containers = new List<Container>();
				Product product = ConvertProductModelToProductAndContainers(productModel, out containers);
				productWithContainers.Add(product, containers);
				if (isSystemOfProductsEqualizationShouldBeUsed)
				{
					// Alignment runs for each product before the batch save, so it acts on rows
					// already in the database, not on the ones being added. Here the previous-id
					// argument is always 0.
					_repository.EditAllProductsWithSameIdFromServerAfterSync(product, 0);
				}
			}

			// Only the first model's FolderId is used for the outsider-barcode step. Earlier code
			// has already returned on empty input, so FirstOrDefault is not null at this point.
			var firstProduct = productModels.FirstOrDefault();
			_repository.SaveServerProductsWithContainers(productWithContainers, needClearTables);
			// The false flag marks this call as the regular-product path; the quarantine save
			// passes true.
			_repository.PerformNecessaryOperationsWithBarcodesOutsidersAfterSync(barcodeToCheckOutsiders, firstProduct.FolderId, false);
		}

		/// <summary>
		/// Quarantine version of SaveProductModel. It uses the same early return on null or empty
		/// input, but clearing empties only the Quarantine table.
		/// </summary>
		public void SaveQuarantineProductModel(IEnumerable<QuarantineProductModel> productModels, bool needClearTables, bool isSystemOfProductsEqualizationShouldBeUsed, long previousProductIdFromServer = 0, string barcodeToCheckOutsiders = "")
		{
			if (productModels == null || !productModels.Any())
			{
				return;
			}

			if (needClearTables)
			{
				_repository.ClearAllProductsAndContainers(ProductTableType.Quarantine);
			}

			IDictionary<QuarantineProduct, List<QuarantineContainer>> productWithContainers = new Dictionary<QuarantineProduct, List<QuarantineContainer>>();
			foreach (var productModel in productModels)
			{
				List<QuarantineContainer> containers = new List<QuarantineContainer>();
				QuarantineProduct product = ConvertQuarantineProductModelToQuarantineProductAndQuarantineContainers(productModel, out containers);
				productWithContainers.Add(product, containers);
				if (isSystemOfProductsEqualizationShouldBeUsed)
				{
					// The regular-product slot is passed as null, and the caller's
					// previousProductIdFromServer is passed through unchanged.
					_repository.EditAllQuarantineProductsWithSameIdFromServerAfterSync(product, null, previousProductIdFromServer);
				}
			}

			var firstProduct = productModels.FirstOrDefault();
			_repository.SaveServerQuarantineProductsWithContainers(productWithContainers, needClearTables);
			// The true flag marks this call as the quarantine path for the outsider-barcode
			// handling.
			_repository.PerformNecessaryOperationsWithBarcodesOutsidersAfterSync(barcodeToCheckOutsiders, firstProduct.FolderId, true);
		}

		/// <summary>
		/// Updates quarantine rows after a product change. Both sequences are optional and are
		/// handled independently. Each model is converted and passed in the repository slot that
		/// matches its type, with the other slot null. Only the product part of each conversion is
		/// passed on; the containers it produces are not.
		/// </summary>
		public void UpdateQuarantineProductsAfterChangeOfProduct(int folderId, string barcodeToCompare, IEnumerable<QuarantineProductModel> productQuarantineModels = null, IEnumerable<ProductModel> productModels = null, long previousIdFromServer = 0)
		{
			if (productQuarantineModels != null)
			{
				foreach (var quarProductModel in productQuarantineModels)
				{
					List<QuarantineContainer> containers = new List<QuarantineContainer>();
					QuarantineProduct quarProduct = ConvertQuarantineProductModelToQuarantineProductAndQuarantineContainers(quarProductModel, out containers);
					_repository.EditAllQuarantineProductsWithSameIdFromServerAfterChangeOfProduct(folderId, barcodeToCompare, quarProduct, null, previousIdFromServer);
				}
			}

			if (productModels != null)
			{
				foreach (var productModel in productModels)
				{
					List<Container> containers = new List<Container>();
					Product product = ConvertProductModelToProductAndContainers(productModel, out containers);
					_repository.EditAllQuarantineProductsWithSameIdFromServerAfterChangeOfProduct(folderId, barcodeToCompare, null, product, previousIdFromServer);
				}
			}
		}

		/// <summary>
		/// Wraps each barcode string in a DeletedBarcodes row and saves them all in one repository
		/// call.
		/// </summary>
		public void SaveDeletedBarcodes(List<string> barcodes)
		{
			var list = barcodes.Select(deletedBarcode => new DeletedBarcodes
			{
				Barcode = deletedBarcode,
			}).ToList();
			_repository.SaveDeletedBarcodes(list);
		}

		public List<DeletedBarcodes> GetDeletedBarcodes()
		{
			return _repository.GetDeletedBarcodes();
		}

		public List<QuarantineContainer> GetAllQuarantineContainers()
		{
			return _repository.GetAllQuarantineContainers();
		}

		public QuarantineProduct GetQuarantineProductByProductId(long? productId)
		{
			return _repository.GetQuarantineProductByProductId(productId);
		}

		/// <summary>
		/// The save order matters. The product must be saved first because its new id goes onto the
		/// container, and the container must be saved before the photos because its new id goes
		/// onto each photo row.
		/// </summary>
		public void SaveTempProduct(TempProduct product, TempContainer container, List<ContainerPhoto> containerPhotos, List<RemovedContainerPhoto> removedContainerPhotos)
		{
			long productId = _repository.SaveTempProduct(product);
			container.ProductId = productId;

			long containerId = _repository.SaveTempContainer(container);
			container.ContainerId = containerId;

			// Photo lists are optional. Null or empty lists skip both the id assignment and the
			// repository call.
			if (containerPhotos != null && containerPhotos.Count > 0)
			{
				foreach (var photo in containerPhotos)
				{
					photo.ContainerId = container.ContainerId;
				}

				SaveContainerPhotos(containerPhotos);
			}

			// Removal records get the same container id, so they can later be found with
			// GetRemovedContainerPhotos for this container.
			if (removedContainerPhotos != null && removedContainerPhotos.Count > 0)
			{
				foreach (var photo in removedContainerPhotos)
				{
					photo.ContainerId = container.ContainerId;
				}

				AddRemovedContainerPhotos(removedContainerPhotos);
			}
		}

		/// <summary>
		/// Saves the given photo rows in one repository call. SaveTempProduct calls this only after
		/// it has set each photo's ContainerId.
		/// </summary>
		public void SaveContainerPhotos(List<ContainerPhoto> containerPhotos)
		{
			_repository.SaveContainerPhotos(containerPhotos);
		}

		public List<ContainerPhoto> GetContainerPhotos(long containerId)
		{
			return _repository.GetContainerPhotos(containerId);
		}

		/// <summary>
		/// Removes the photos stored for one container, found by container id.
		/// DeleteContainerPhotosById below removes a single row by its own id.
		/// </summary>
		public void DeleteContainerPhotos(long containerId)
		{
			_repository.DeleteContainerPhotos(containerId);
		}

		public void DeleteContainerPhotosById(int id)
		{
			_repository.DeleteContainerPhotosById(id);
		}

		/// <summary>
		/// Records photos removed from a container. SaveTempProduct calls this after setting each
		/// record's ContainerId.
		/// </summary>
		public void AddRemovedContainerPhotos(List<RemovedContainerPhoto> removed)
		{
			_repository.AddRemovedPhoto(removed);
		}

		public List<RemovedContainerPhoto> GetRemovedContainerPhotos(long containerId)
		{
			return _repository.GetRemovedContainerPhotos(containerId);
		}

		public void DeleteRemovedContainerPhotos(long containerId)
		{
			_repository.DeleteRemovedContainerPhotos(containerId);
		}

		public void ClearDataAboutContainerPhotos()
		{
			_repository.ClearDataAboutContainerPhotos();
		}

		public List<NodeModel> GetFolderContent(int id)
		{
			return _repository.GetFolderContent(id);
		}

		public Product GetProductByBarcode(string barcode)
		{
			return _repository.GetProductByBarcode(barcode);
		}

		/// <summary>
		/// Copies six fields from each server node into a NodeModel row and saves the whole list at
		/// once.
		/// </summary>
		public void SaveFolders(List<Node> list)
		{
			var dbList = list.Select(node => new NodeModel
			{
				Id = node.Id,
				ParentId = node.ParentId,
				Title = node.Title,
				IsHidden = node.IsHidden,
				SisotFolderType = node.SisotFolderType,
				DefaultOwnerId = node.DefaultOwnerId
			}).ToList();

			_repository.SaveFolders(dbList);
		}

		/// <summary>
		/// Turns each server item into an Owners row, using its Id and Name.
		/// </summary>
		public void SaveOwners(List<Entities.Source.BaseEntities.Item> list)
		{
			var dbList = list.Select(owner => new Owners
			{
				OwnerId = owner.Id,
				OwnerName = owner.Name
			}).ToList();

			// The in-memory list is replaced before the repository save, so AllOwners holds the
			// new owners even if the save then throws.
			AllOwners = dbList;

			_repository.SaveOwners(dbList);
		}

        /// <summary>
        /// Copies each country's Id and Name into a CountryModel row and saves the list in one
        /// call.
        /// </summary>
        public void SaveCountries(List<Entities.Source.Countries.Country> list)
        {
            var dbList = list.Select(country => new CountryModel
            {
                Id = country.Id,
                Name = country.Name
            }).ToList();

            _repository.SaveCountries(dbList);
        }

        public List<Owners> GetAllOwners()
		{
			return _repository.GetAllOwners();
		}

		public AllOwnersByFolder GetAllOwnersByFolderId(int folderId)
		{
			return _repository.GetAllOwnersByFolderId(folderId);
		}

		/// <summary>
		/// Reads the stored owners and maps each row to Owner through AutoMapper's static Mapper. A
		/// mapping from Owners to Owner must be configured before this is called.
		/// </summary>
		public List<Owner> GetOwners()
		{
			return _repository.GetAllOwners()
				.Select(Mapper.Map<Owner>)
				.ToList();
		}

        public List<CountryModel> GetAllCountries()
        {
            return _repository.GetAllCountries();
        }

        /// <summary>
        /// Returns the temporary product rows that SaveTempProduct stored and that
        /// ConvertTempProductAndTempContainersToQuarantineProductModel reads.
        /// </summary>
        public List<TempProduct> GetTempProducts()
		{
			return _repository.GetTempProducts();
		}
	}
}
