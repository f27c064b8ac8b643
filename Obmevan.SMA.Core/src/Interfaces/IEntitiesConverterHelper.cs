/*
 * Contract for converting between product models and stored product and container records, in
 * regular, temporary and quarantine forms.
 */
using System.Collections.Generic;
using Obmevan.SMA.Database.Schema;
using Obmevan.SMA.Database.Schema.Temp;
using Obmevan.SMA.Entities.Source.Sisot;
using Obmevan.SMA.Database.Schema.Quarantine;

namespace Obmevan.SMA.Core.Interfaces
{
    public interface IEntitiesConverterHelper
    {
        /// <summary>
        /// Many models become a list of products, and their containers come back through the out
        /// list, so one call yields both lists.
        /// </summary>
        List<Product> ConvertProductModelToProductAndContainers(IEnumerable<ProductModel> productModel, out List<Container> containers);
        /// <summary>
        /// The reverse direction takes one product and one container and builds a single model; the
        /// temp and quarantine variants follow the same shape.
        /// </summary>
        ProductModel ConvertProductAndContainerToProductModel(Product product, Container container);
        ProductModel ConvertTempProductAndTempContainerToProductModel(TempProduct tempProduct, TempContainer tempContainer);
        List<QuarantineProduct> ConvertQuarantineProductModelToQuarantineProductAndQuarantineContainers(IEnumerable<QuarantineProductModel> productModel, out List<QuarantineContainer> containers);
        QuarantineProductModel ConvertQuarantineProductAndQuarantineContainersToQuarantineProductModel(QuarantineProduct quarantineProduct, QuarantineContainer quarantineContainer);
    }
}
