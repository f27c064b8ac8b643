/*
 * Collects newly seen tags from a transponder monitor into an observable list, skipping any EPC
 * already recorded in RfidReader's shared list. The constructor subscribes to the monitor, and
 * each batch is processed only while IsEnabled is true and RfidReader's scan flag is set. RSSI
 * values pass through the normalizer. Statistics receive per-batch counts, and IdentifiersChanged
 * carries only the items added in that batch. Adding and clearing both lock the instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TechnologySolutions.Rfid.AsciiProtocol;

namespace RFID.IO.Zebra.TechnologySolutionsLib
{
    public class TransponderInventory
    {
        ISignalNormalization _signal;
        /// <summary>
        /// Static, so all instances share it, and each new instance replaces it with an empty
        /// dictionary.
        /// </summary>
        public static Dictionary<string, IdentifiedItem> _transponders { get; set; }
        public TransponderInventory(InventoryStatistics statistics, IMonitorTransponders monitorTransponders, ISignalNormalization signal)
        {
            this._signal = signal;

            this.Statistics = statistics;
            this.Identifiers = new ObservableCollection<IdentifiedItem>();
            _transponders = new Dictionary<string, IdentifiedItem>();
            this.IsEnabled = true;

            monitorTransponders.TranspondersReceived += (sender, e) =>
            {
                if (this.IsEnabled)
                {
                    this.AddTransponders(e.Transponders, e.EndOfPass);
                }
            };
        }

        public bool IsEnabled { get; set; }
        public InventoryStatistics Statistics { get; private set; }
        public ObservableCollection<IdentifiedItem> Identifiers { get; private set; }
        public event EventHandler<IEnumerable<IdentifiedItem>> IdentifiersChanged;

        public void AddTransponders(IEnumerable<TransponderData> transponders, bool endPass)
        {
            lock (this)
            {
                // When scanning is off the batch is dropped entirely, statistics included.
                if (!RfidReader.IsRfidScanProcessActivated)
                    return;

                bool updated = false;
                int transpondersSeenThisUpdate = 0;
                // Total counts every tag in the batch and this-update counts only new EPCs: a
                // batch of 3 with one EPC already listed gives total 3, new 2.
                int transpondersSeenInTotal = 0;

                List<IdentifiedItem> changed = new List<IdentifiedItem>();

                foreach (TransponderData transponder in transponders)
                {
                    // Tags without RSSI get -0.0001 instead of a normalized value.
                    double rssi = transponder.Rssi.HasValue ? this._signal.Normalize(transponder.Rssi.Value) : -0.0001;
                    ++transpondersSeenInTotal;

                    if (RfidReader.TransponderEpcEmergencyList == null)
                        RfidReader.TransponderEpcEmergencyList = new List<string>();

                    // Duplicates are checked against RfidReader's list, which persists across
                    // batches, so an EPC is added once until that list is emptied.
                    if (RfidReader.TransponderEpcEmergencyList.Contains(transponder.Epc)) continue;

                    RfidReader.TransponderEpcEmergencyList.Add(transponder.Epc);
                    ++transpondersSeenThisUpdate;

                    var data = new IdentifiedItem(transponder.Epc, transponder.Timestamp, rssi);

                    this.Identifiers.Add(data);
                    changed.Add(data);
                    updated = true;

                }
                Statistics.Update(transpondersSeenThisUpdate, transpondersSeenInTotal, endPass);

                if (updated)
                {
                    // Raised inside the lock, and only when at least one new EPC arrived.
                    this.IdentifiersChanged?.Invoke(this, changed);
                }
            }
        }

        /// <summary>
        /// Leaves RfidReader's EPC list untouched, so EPCs already recorded are still skipped
        /// afterwards.
        /// </summary>
        public void Clear()
        {
            lock (this)
            {
                this.Identifiers.Clear();
                this.Statistics.Clear();
                _transponders.Clear();
                this._signal.Reset();
            }
        }
    }
}
