/*
 * Wraps a transponder command and regroups its per-tag callbacks into batches. Each received
 * transponder is appended to a cache; when one arrives with no more pending and the monitor is
 * enabled, the whole cache is handed out as an end-of-pass batch. Response lines passed to this
 * object as a responder are forwarded to the wrapped command's responder, which parses them and
 * raises the per-tag events.
 */
using System;
using System.Collections.Generic;
using TechnologySolutions.Rfid.AsciiProtocol;
using TechnologySolutions.Rfid.AsciiProtocol.Commands;

namespace RFID.IO.Zebra.TechnologySolutionsLib
{
    public class TranspondersMonitor : IMonitorTransponders, IAsciiCommandResponder
    {
        private TranspondersCommandBase transponderCommand;
        private List<TransponderData> cache = new List<TransponderData>();
        private DateTime lastSentTimestamp = DateTime.Now;


        public event EventHandler<TranspondersEventArgs> TranspondersReceived;

        /// <summary>
        /// Subscribes to the command's events, so the command must outlive, and be processed
        /// through, this monitor.
        /// </summary>
        public TranspondersMonitor(TranspondersCommandBase transponderCommand)
        {
            this.IsEnabled = true;

            if (transponderCommand == null)
            {
                throw new ArgumentNullException("transponderCommand");
            }

            this.transponderCommand = transponderCommand;
            this.transponderCommand.TransponderReceived += this.Transponders_TransponderReceived;
            this.transponderCommand.Response.CommandComplete += this.Transponders_CommandComplete;
        }

        public bool IsEnabled { get; set; }



        /// <summary>
        /// Requests EPC, index and RSSI for each tag; the RSSI is what the inventory normalizes.
        /// </summary>
        public static TranspondersMonitor ForInventory()
        {
            InventoryCommand inventoryCommand = new InventoryCommand 
            {
                IncludeEpc = TriState.Yes,
                IncludeIndex = TriState.Yes,
                IncludeTransponderRssi = TriState.Yes,
            };

            var monitor = new TranspondersMonitor(inventoryCommand);
            return monitor;
        }

        bool IAsciiCommandResponder.ProcessReceivedLine(IAsciiResponseLine line, bool moreLinesAvailable)
        {
            // Delegates parsing to the wrapped command so its TransponderReceived fires into this
            // monitor's cache.
            return ((IAsciiCommandResponder)this.transponderCommand.Responder).ProcessReceivedLine(line, moreLinesAvailable);
        }

        protected virtual void OnTranspondersReceived(IEnumerable<TransponderData> transponders, Boolean endOfPass)
        {
            this.TranspondersReceived?.Invoke(this, new TranspondersEventArgs { Transponders = transponders, EndOfPass = endOfPass });
        }

        private IEnumerable<TransponderData> EmptyCache()
        {
            // Swaps in a new list rather than clearing, so the batch handed to subscribers is not
            // altered by later tags.
            List<TransponderData> oldData = this.cache;
            this.cache = new List<TransponderData>();
            return oldData;
        }

        private void Transponders_TransponderReceived(object sender, TransponderDataEventArgs e)
        {
            this.cache.Add(e.Transponder);
            // While disabled the cache keeps growing, and the next flush after re-enabling
            // delivers those tags too. A tag with MoreAvailable set only waits in the cache.
            if (this.IsEnabled && !e.MoreAvailable)
            {
                this.OnTranspondersReceived(this.EmptyCache(), true);
            }
        }

        private void Transponders_CommandComplete(object sender, EventArgs e)
        {
        }
    }
}
