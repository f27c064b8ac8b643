using System.Linq;
using Obmevan.SMA.Database.Schema.Temp;

namespace Obmevan.SMA.Database
{

    public partial class DataRepository
    {
        /// <summary>
        /// Replaces every temp product row carrying the given local id with the edited product, and
        /// re-points each of its containers at the new row. The vendor barcode parameter is not
        /// read here.
        /// </summary>
        private void EditNotSynchedProductAndContainerOnDomainAction(long localTempProductId,
            TempProduct editTempProduct, TempContainer editTempContainer, string initialVendorBarcode = "")
        {
            //First delete all notSynchedProuct with container(edited already on edit action)
            //and replace it by
            foreach (var product in _conn.Value.Table<TempProduct>()
                .Where(t => t.ProductId == localTempProductId).ToList())
            {
                // Containers must be read before the product row is deleted, because they are
                // found by the old product id.
                var containerList = _conn.Value.Table<TempContainer>()
                    .Where(t => t.ProductId == product.ProductId).ToList();
                _conn.Value.Table<TempProduct>().Delete(x => x.ProductId == product.ProductId);
                // The edited product is inserted once per matching row, so duplicate rows with the
                // same id each produce their own new product.
                _conn.Value.Insert(editTempProduct);
                // This must run straight after the insert: last_insert_rowid reports the most
                // recent insert on this connection, so any insert in between would give the wrong
                // id.
                var newProductId = GetLastRowId();
                foreach (var constainer in containerList)
                {
                    _conn.Value.Delete(constainer);
                    // The edited container takes the place of its own row; the other containers
                    // are re-inserted with only ProductId reassigned.
                    var item = constainer.ContainerId == editTempContainer.ContainerId ? editTempContainer : constainer;
                    item.ProductId = newProductId;
                    _conn.Value.Insert(item);
                }
            }
        }

        /// <summary>
        /// Returns 0 if nothing has been inserted on this connection yet.
        /// </summary>
        private long GetLastRowId()
        {
            return _conn.Value.ExecuteScalar<long>("select last_insert_rowid()");
        }
    }
}
