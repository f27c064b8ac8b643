using System.Collections.Generic;
using Obmevan.SMA.Entities.Source.BaseEntities;
using Obmevan.SMA.Entities.Source.Countries;
using Obmevan.SMA.Entities.Source.Folders;
using Obmevan.SMA.Entities.Source.Radioactivity;
using Obmevan.SMA.Entities.Source.Settings;
using Obmevan.SMA.Entities.Source.Sisot;
using Obmevan.SMA.Entities.Source.Sisot.Products;
using Obmevan.SMA.Entities.Source.Ugd.Codes.Ghs;

namespace Obmevan.SMA.Entities.Source.Synchronization
{
    /// <summary>
    /// Data for start sisot syncronization
    /// </summary>
    public class InitData
    {
        /// <summary>
        /// List of already registred containers
        /// </summary>
        public List<ProductModel> RegistredContainers { get; set; }

        /// <summary>
        /// List of unregistred containers
        /// </summary>
        public List<QuarantineProductModel> UnregistredContainers { get; set; }

        /// <summary>
        /// List of available folders
        /// </summary>
        public List<Node> Folders { get; set; }

        /// <summary>
        /// Container catalogue
        /// </summary>
        public ProductCatalogue Catalogue { get; set; }
        
        /// <summary>
        /// List of owners
        /// </summary>
        public List<Item> Owners { get; set; }

        /// <summary>
        /// Owners filtered by folder
        /// </summary>
        public List<OwnersByFolder> OwnersByFolder { get; set; }

        /// <summary>
        /// Counties catalogue
        /// </summary>
        public List<Country> Countries { get; set; }

        /// <summary>
        /// User settings
        /// </summary>
        public UserSettings UserSettings { get; set; }

        /// <summary>
        /// Domain settings
        /// </summary>
        public DomainSettings DomainSettings { get; set; }

        /// <summary>
        /// List of nuclides data
        /// </summary>
        public List<NuclideDataModel> Nuclides { get; set; }

        /// <summary>
        /// Defined ghs codes
        /// </summary>
        public List<GhsCode> GhsCodes { get; set; }
    }
}
