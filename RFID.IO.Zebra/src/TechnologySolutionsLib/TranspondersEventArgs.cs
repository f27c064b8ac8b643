/*
 * Carries one batch of transponders and whether the batch ends an inventory pass.
 */
using System;
using System.Collections.Generic;
using TechnologySolutions.Rfid.AsciiProtocol;

namespace RFID.IO.Zebra.TechnologySolutionsLib
{
    public class TranspondersEventArgs : EventArgs
    {
        public IEnumerable<TransponderData> Transponders { get; set; }
        public Boolean EndOfPass { get; set; }
    }
}
