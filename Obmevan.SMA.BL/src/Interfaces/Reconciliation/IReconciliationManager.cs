/*
 * Contract for running a reconciliation from a request. StartSynchronization does the work
 * asynchronously while listeners follow it through start, progress, description, per-item sync,
 * error and finish events.
 */
using Obmevan.SMA.Entities.Source.Reconciliation;
using System;
using System.Threading.Tasks;

namespace Obmevan.SMA.BL.Interfaces.Reconciliation
{
    public interface IReconciliationManager
    {
        event EventHandler<int> ProgressChanged;
        event EventHandler<string> DescriptionChanged;
        event EventHandler<ReconciliationItemError> ErrorRaised;
        event EventHandler<EventArgs> Started;
        event EventHandler<string> Finished;
        event EventHandler<string> ReconciliationItemSynchronized;

        Task StartSynchronization(Entities.Source.Reconciliation.ReconciliationRequest request);
    }
}
