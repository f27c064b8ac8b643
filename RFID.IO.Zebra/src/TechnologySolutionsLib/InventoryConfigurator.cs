/*
 * Applies an InventoryConfiguration to the reader through one reused InventoryCommand.
 * ConfigureAsync copies the RSSI choice, clamps the power into 11..28 and writes it back into the
 * shared configuration, then executes the command on a thread-pool thread.
 */
using System.Threading.Tasks;
using TechnologySolutions.Rfid.AsciiProtocol;
using TechnologySolutions.Rfid.AsciiProtocol.Commands;

namespace RFID.IO.Zebra.TechnologySolutionsLib
{
    public class InventoryConfigurator : IInventoryConfigurator
    {
        public InventoryConfigurator(IAsciiCommander commander, InventoryConfiguration configuration)
        {
            this.commander = commander;
            this.configuration = configuration;
            // The same command object is reused on every ConfigureAsync call; TakeNoAction and
            // ResetParameters are set once here and never changed.
            configuringCommand = new InventoryCommand();
            configuringCommand.TakeNoAction = true;
            configuringCommand.ResetParameters = true;
        }

        public async Task ConfigureAsync()
        {
            configuringCommand.IncludeTransponderRssi = this.configuration.IsRssiRequested ? TriState.Yes : TriState.No;

            // Clamping changes the caller's configuration object, so its OutputPower afterwards
            // shows the value that was sent.
            ResetOutputPower();

            configuringCommand.OutputPower = this.configuration.OutputPower;

            // Task.Run keeps the blocking ExecuteCommand off the calling thread.
            await Task.Run(() => 
            {
                // Exceptions are not caught, so the returned task faults when the reader rejects
                // the command.
                commander.ExecuteCommand(configuringCommand, null);
            });
        }

        /// <summary>
        /// A value at or below 10 becomes 11, and one at or above 29 becomes 28. For example, 5
        /// gives 11, 30 gives 28, and 20 stays 20.
        /// </summary>
        private void ResetOutputPower()
        {
            if (this.configuration.OutputPower <= 10)
                this.configuration.OutputPower = 11;

            if (this.configuration.OutputPower >= 29)
                this.configuration.OutputPower = 28;

        }

        readonly InventoryCommand configuringCommand;

        readonly InventoryConfiguration configuration;

        readonly IAsciiCommander commander;
    }
}
