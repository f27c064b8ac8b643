/*
 * A responder that consumes no lines, reports its response as already finished, and has nothing to
 * clear.
 */
using TechnologySolutions.Rfid.AsciiProtocol;

namespace RFID.IO.Zebra.TechnologySolutionsLib
{
    internal class SynchronousResponder : IAsciiCommandSynchronousResponder
    {
        /// <inheritdoc/>
        public bool IsResponseFinished { get; set; } = true;

        public bool ProcessReceivedLine(IAsciiResponseLine line, bool moreLinesAvailable)
        {
            return false;
        }

        public void ClearLastResponse()
        {
        }
    }
}
