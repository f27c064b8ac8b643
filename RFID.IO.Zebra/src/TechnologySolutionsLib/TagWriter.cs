/*
 * Writes hex data into one memory bank of RFID tags through an ASCII-protocol commander,
 * optionally limited to tags whose EPC begins with a given hex value. WriteTags builds a fresh
 * command on each call, attaches the per-tag handler and executes it. It reports per-tag results
 * only through ProgressUpdate messages, and it resets the seen count at the start of each call.
 */
using System;
using TechnologySolutions.Rfid.AsciiProtocol;
using TechnologySolutions.Rfid.AsciiProtocol.Commands;

namespace RFID.IO.Zebra.TechnologySolutionsLib
{
    public class TagWriter
    {
        public event EventHandler<ProgressEventArgs> ProgressUpdate;

        int transpondersSeenCount = 0;
        readonly IAsciiCommander commander;

        public TagWriter(IAsciiCommander commander)
        {
            this.commander = commander;
        }

        public bool WriteTags(
            string hexIdentifier,
            Databank memoryBank,
            string hexData,
            int wordAddress = 0,
            int wordCount = 4,
            int outputPower = 29)
        {
            // Same clamp as the read path: 29 or more is sent as 28, and 10 or less as 11.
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

            OnProgressUpdated("Updating tags...");

            WriteTransponderCommand command = new WriteTransponderCommand
            {
                ResetParameters = true
            };

            CalibrateOutputPower();
            command.OutputPower = outputPower;

            // Same EPC-prefix selection as the read path: four bits per hex digit from bit 32, and
            // only matching tags answer the session 1, flag B query.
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
            command.Bank = memoryBank;
            // Offset and Length count words, so the default 4 words corresponds to 16 hex digits
            // of data.
            command.Data = hexData;
            command.Offset = wordAddress;
            command.Length = wordCount;
            command.TransponderReceived += WriteCommand_TransponderReceived;
            commander.Execute(command);

            OnProgressUpdated(string.Format($"Transponders seen = " + transpondersSeenCount, Array.Empty<object>()));

            // True whenever Execute returns, whatever number of tags was seen or written.
            return true;
        }

        protected virtual void OnProgressUpdated(string message)
        {
            var handler = ProgressUpdate;
            handler?.Invoke(this, new ProgressEventArgs(message));
        }

        private void WriteCommand_TransponderReceived(object sender, TransponderDataEventArgs e)
        {
            OnProgressUpdated($"EPC: {e.Transponder.Epc}");
            // The written-word count is shown only when the tag response carries one.
            if (e.Transponder.WordsWritten.HasValue)
            {
                OnProgressUpdated($"WRITTEN: {e.Transponder.WordsWritten} words");
            }
            transpondersSeenCount++;
            OnProgressUpdated(string.Empty);
        }
    }
}
