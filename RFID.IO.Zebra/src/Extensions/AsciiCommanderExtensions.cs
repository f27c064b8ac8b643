using RFID.IO.Zebra.TechnologySolutionsLib;
using TechnologySolutions.Rfid.AsciiProtocol;

namespace RFID.IO.Zebra.Extensions
{
    public static class AsciiCommanderExtensions
    {
        /// <summary>
        /// Adds a synchronous responder that is always finished, so ExecuteCommand returns once the
        /// command's own reply has ended.
        /// </summary>
        public static void AddSynchronousResponder(this IAsciiCommander commander)
        {
            commander.AddResponder(new SynchronousResponder());
        }
    }
}
