/*
 * Shapes of a stocktake reconciliation round trip: the request names the stocktake and its folder
 * along with its items, and the response reports a call-level failure apart from barcode-level
 * errors.
 */
using System.Collections.Generic;
using Obmevan.SMA.Entities.Source.Enums.Reconciliation;

namespace Obmevan.SMA.Entities.Source.Reconciliation
{
    /// <summary>
    /// The stocktake's outcome sent to the server, item by item.
    /// </summary>
    public class ReconciliationRequest
    {
        public string StocktakeId { get; set; }

        public int StocktakeFolderId { get; set; }

        public List<ReconciliationItem> ReconciliationItems { get; set; }
    }

    public class ReconciliationResponse
    {
        public bool IsServerError { get; set; }

        public bool IsAnyReconciliationError { get; set; }

        public bool IsFullComplete { get; set; }

        public string ServerErrorMessage { get; set; }

        public List<ReconciliationItemError> Errors { get; set; }
    }

    /// <summary>
    /// One item-level error, tied to its container by barcode rather than by id.
    /// </summary>
    public class ReconciliationItemError
    {
        public string Barcode { get; set; }

        public ReconciliationItemErrorEnum Error { get; set; }
    }
}
