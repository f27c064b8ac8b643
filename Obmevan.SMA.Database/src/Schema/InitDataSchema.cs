/*
 * Bundles an initial data set in memory, with no table of its own. Owners, folder-to-owner lists,
 * countries, folders, catalogue items, nuclides and H-codes are held as lists. Containers are
 * grouped under their products in two dictionaries: registered ones keyed by Product and
 * unregistered ones keyed by QuarantineProduct.
 */
using Obmevan.SMA.Database.Schema.OfflineMode;
using Obmevan.SMA.Database.Schema.Quarantine;
using Obmevan.SMA.Database.Schema.Radioactivity;
using Obmevan.SMA.Database.Schema.Ugd;
using System.Collections.Generic;

namespace Obmevan.SMA.Database.Schema
{
    public class InitDataSchema
    {
        public List<Owners> Owners { get; set; }
        public List<AllOwnersByFolder> OwnersByFolder { get; set; }
        public List<CountryModel> Countries { get; set; }
        public List<NodeModel> Folders { get; set; }
        public IDictionary<Product, List<Container>> RegistredContainers { get; set; }
        /// <summary>
        /// Uses the quarantine types for both key and values, in the same shape as the registered
        /// dictionary above.
        /// </summary>
        public IDictionary<QuarantineProduct, List<QuarantineContainer>> UnregistredContainers { get; set; }
        public List<CatalogueItemOffline> Catalogue { get; set; }
        public List<NuclideDataModelScheme> Nuclides { get; set; }
        public List<Hcode> HCodes { get; set; }
    }
}
