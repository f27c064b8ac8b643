/*
 * Presents barcode and transponder inventories and statistics to a view, and pushes power and RSSI
 * choices to the reader through IInventoryConfigurator. Barcodes and Transponders expose the same
 * collection instances the two inventories own, so clearing those inventories empties the bound
 * lists. The configuration object is shared with the configurator: ExecuteUpdate writes into it
 * before configuring, and the configurator may clamp it. Updates are gated by two flags,
 * IsReaderConfiguring and IsConfigurationModified.
 */
using System;
using System.Windows.Input;
using System.Collections.ObjectModel;
using TechnologySolutions.Rfid.AsciiProtocol;
using TechnologySolutions.Rfid.AsciiProtocol.Commands;
using TechnologySolutions.Rfid.AsciiProtocol.Parameters;

namespace RFID.IO.Zebra.TechnologySolutionsLib
{
    public class InventoryViewModel
    {
        /// <summary>
        /// Kept alongside Barcodes so ExecuteClear can clear through the inventory rather than
        /// through the bare collection.
        /// </summary>
        private readonly BarcodeInventory barcodes;

        private readonly TransponderInventory transponders;

        private InventoryConfiguration configuration;

        private readonly IInventoryConfigurator configurator;

        private bool isReaderConfiguring;

        private bool isRssiRequested;

        private bool isConfigurationModified;

        private double outputPower;

        private int maximumPower;

        private int minimumPower;

        public InventoryViewModel(InventoryStatistics statistics, TransponderInventory transponders, BarcodeInventory barcodes, IInventoryConfigurator configurator, InventoryConfiguration configuration)
        {
            this.barcodes = barcodes;
            this.Barcodes = this.barcodes.Identifiers;

            this.Statistics = statistics;

            this.transponders = transponders;
            this.Transponders = this.transponders.Identifiers;

            this.configurator = configurator;
            this.configuration = configuration;

            this.IsRssiRequested = false;

            // The defaults of 24 and 12 hold until ReaderConnected loads the library's limits.
            this.MaximumPower = 24;
            this.MinimumPower = 12;

            this.IsReaderConfiguring = false;
        }

        public ObservableCollection<IdentifiedItem> Barcodes { get; }

        public ICommand ClearCommand { get; private set; }

        public bool IsRssiRequested { get; set; }

        public double OutputPower { get; set; }

        public InventoryStatistics Statistics { get; }

        public ObservableCollection<IdentifiedItem> Transponders { get; }

        public ICommand UpdateCommand { get; private set; }

        private void ExecuteClear()
        {
            // Barcodes, statistics and transponders are cleared together, so the counts and the
            // lists stay in step.
            this.barcodes.Clear();
            this.Statistics.Clear();
            this.transponders.Clear();
        }

        bool CanExecuteUpdate()
        {
            // Refuses a second update while one is running, and refuses an update when nothing has
            // changed.
            return !this.IsReaderConfiguring && this.IsConfigurationModified;
        }

        /// <summary>
        /// The view's power and RSSI choice go into the configuration first. Configuring is marked
        /// true around the await. The modified mark is cleared only after the reader has been
        /// configured.
        /// </summary>
        async void ExecuteUpdate()
        {
            // The cast truncates, so 24.7 is sent as 24, before the configurator's 11..28 clamp.
            this.configuration.OutputPower = (int)this.OutputPower;
            this.configuration.IsRssiRequested = this.IsRssiRequested;
            this.IsReaderConfiguring = true;
            // If ConfigureAsync throws, the two lines below are skipped, so IsReaderConfiguring
            // stays true and CanExecuteUpdate keeps returning false.
            await this.configurator.ConfigureAsync();
            this.IsReaderConfiguring = false;
            this.IsConfigurationModified = false;
        }

        void ReaderConnected(VersionInformationCommand version)
        {
            // The power range comes from the library's limits, and OutputPower then starts at the
            // maximum and is sent to the reader at once.
            this.MaximumPower = LibraryConfiguration.Current.MaximumOutputPower;
            this.MinimumPower = LibraryConfiguration.Current.MinimumOutputPower;
            CalibrateOutputPower();
            this.OutputPower = this.MaximumPower;
            this.ExecuteUpdate();
        }

        /// <summary>
        /// Writes to the shared configuration, not to OutputPower. When both checks hold, the
        /// second wins: minimum 10 and maximum 30 give 28. ExecuteUpdate then puts OutputPower in
        /// its place, which the configurator keeps within 11..28.
        /// </summary>
        void CalibrateOutputPower()
        {
            if (this.MinimumPower <= 10)
                this.configuration.OutputPower = 11;

            if (this.MaximumPower >= 29)
                this.configuration.OutputPower = 28;
        }

        public double MaximumPower { get; set; }

        public double MinimumPower { get; set; }

        bool IsConfigurationModified { get; set; }

        bool IsReaderConfiguring { get; set; }
    }
}
