using System;
using Obmevan.SMA.Entities.Helpers;
using Obmevan.SMA.Entities.Source.Enums;
using Obmevan.SMA.Entities.Source.Sisot;

namespace Obmevan.SMA.Entities.Source.Synchronization
{
    /// <summary>
    /// Error raised during synchronization
    /// </summary>
    public class SynchronizationError : EventArgs
    {
        /// <summary>
        /// Barcode for which the error occurred
        /// </summary>
        public string Barcode { get; }

        /// <summary>
        /// Error entity <see cref="SisotError"/>
        /// </summary>
        public SisotError Error { get; }

        /// <summary>
        /// Error description
        /// </summary>
        public string SisotErrorDescription { get; }


        /// <summary>
        /// Event data for one failed barcode during synchronization.
        /// </summary>
        public SynchronizationError(string barcode, SisotError error, string additionalMessage="")
        {
            Barcode = barcode;
            Error = error;
            // The extra message is appended directly, with no separator.
            SisotErrorDescription = Error.GetDescriptionAttributeString() + additionalMessage;
        }

        /// <summary>
        /// Yields "barcode: description" for logs and display.
        /// </summary>
        public override string ToString()
        {
            return Barcode + ": " + SisotErrorDescription;
        }
    }
}
