/*
 * Reads a region of one memory bank from RFID tags through an ASCII-protocol commander, optionally
 * limited to tags whose EPC begins with a given hex value. Each ReadTags call builds a fresh
 * command, hooks the per-tag handler, runs it and returns the first transponder collected. The
 * seen count is a field that ReadTags resets and the handler increments, so it describes one call
 * at a time.
 */
using System;
using System.Linq;
using TechnologySolutions.Rfid.AsciiProtocol;
using TechnologySolutions.Rfid.AsciiProtocol.Commands;

namespace RFID.IO.Zebra.TechnologySolutionsLib
{
    public class TagReader
    {
        public event EventHandler<ProgressEventArgs> ProgressUpdate;

        int transpondersSeenCount = 0;
        readonly IAsciiCommander commander;

        public TagReader(IAsciiCommander commander)
        {
            this.commander = commander;
        }

        public TransponderData ReadTags(
            string hexIdentifier,
            Databank memoryBank,
            int wordAddress = 0,
            int wordCount = 4,
            string password = null,
            int outputPower = 29)
        {
            // Clamps power into 11..28: 10 or less becomes 11 and 29 or more becomes 28, so the
            // default 29 is sent as 28 while 15 passes unchanged.
            void CalibrateOutputPower()
            {
                if (outputPower <= 10)
                {
                    outputPower = 11;
                }
                if (outputPower >= 29)
                {
                    outputPower = 28;
                }
            }

            transpondersSeenCount = 0;

            OnProgressUpdated("Scanning for tags...");

            ReadTransponderCommand command = new ReadTransponderCommand
            {
                ResetParameters = true,
            };

            CalibrateOutputPower();
            command.OutputPower = outputPower;

            // Selects from bit 32 of the EPC bank, past the Gen2 CRC and PC words, over four bits
            // per hex digit ("3000" gives 16). Matching tags get flag B in session 1 and the query
            // asks for B, so only they reply. An empty identifier leaves every tag eligible.
            if (hexIdentifier.Length > 0)
            {
                command.SelectBank = Databank.Epc;
                command.SelectData = hexIdentifier;
                command.SelectLength = hexIdentifier.Length * 4;
                command.SelectOffset = 32;
                command.SelectAction = SelectAction.DeassertSetBNotAssertSetA;
                command.SelectTarget = SelectTarget.Session1;
                command.QuerySelect = QuerySelect.All;
                command.QuerySession = QuerySession.Session1;
                command.QueryTarget = QueryTarget.B;
            }
            command.AccessPassword = password;
            command.Bank = memoryBank;
            // Offset and Length count 16-bit words, so the default 4 words is 8 bytes, or 16 hex
            // digits.
            command.Offset = wordAddress;
            command.Length = wordCount;
            command.TransponderReceived += ReadCommand_TransponderReceived;
            commander.Execute(command);

            OnProgressUpdated(string.Format($"Transponders seen = " + transpondersSeenCount, Array.Empty<object>()));

            // Null when no tag answered; with several tags only the first is returned, though each
            // was reported as progress.
            return command.Transponders.FirstOrDefault();
        }

        protected virtual void OnProgressUpdated(string message)
        {
            var handler = ProgressUpdate;
            handler?.Invoke(this, new ProgressEventArgs(message));
        }

        private void ReadCommand_TransponderReceived(object sender, TransponderDataEventArgs e)
        {
            OnProgressUpdated($"EPC: {e.Transponder.Epc}");
            transpondersSeenCount++;
            if (!string.IsNullOrEmpty(e.Transponder.ReadData))
            {
                OnProgressUpdated($"DATA: {e.Transponder.ReadData}");
            }

            OnProgressUpdated(string.Empty);
        }
    }
}
