/*
 * Accumulates the outcome of a synchronization run: errors keyed by barcode, and the barcodes that
 * were added or edited, each tagged with whether the product is registered. Callers record items
 * through the Add methods and read grouped views from the computed properties, which build new
 * lists on every access. Each dictionary accepts a barcode only once, because Dictionary.Add
 * throws on a duplicate key.
 */
using System.Collections.Generic;
using System.Linq;
using Obmevan.SMA.Entities.Source.Enums;

namespace Obmevan.SMA.Entities.Source.Synchronization
{
    /// <summary>
    /// Results of the synchronization
    /// </summary>
    public class SynchronizationResult
    {
        private readonly Dictionary<string, SisotError> _errorsList;
        /// <summary>
        /// Maps a barcode to a flag that is true for a registered product and false for an
        /// unregistered one; the edited map uses the same flag.
        /// </summary>
        private readonly Dictionary<string, bool> _addedBarcodesList;
        private readonly Dictionary<string, bool> _editedBarcodesList;
        /// <summary>
        /// Synchronization result errors
        /// </summary>
        public IReadOnlyDictionary<string, SisotError> Errors => _errorsList;

        /// <summary>
        /// Result identifies as error
        /// </summary>
        public bool IsError => _errorsList.Any();

        /// <summary>
        /// Covers only added barcodes; edited ones are not included.
        /// </summary>
        public IReadOnlyList<string> CompleteAllBarcodes => _addedBarcodesList.Keys.ToList();

        public IReadOnlyList<string> CompleteAddedRegistredBarcodes => _addedBarcodesList.Where(x=>x.Value).Select(x=>x.Key).ToList();
        public IReadOnlyList<string> CompleteAddedUnregistredBarcodes => _addedBarcodesList.Where(x => !x.Value).Select(x => x.Key).ToList();

        public IReadOnlyList<string> CompleteEditedRegistredBarcodes => _editedBarcodesList.Where(x => x.Value).Select(x => x.Key).ToList();
        public IReadOnlyList<string> CompleteEditedUnregistredBarcodes => _editedBarcodesList.Where(x => !x.Value).Select(x => x.Key).ToList();

        /// <summary>
        /// Union of added and edited barcodes flagged registered, with duplicates removed; for
        /// example added {A:true, B:false} and edited {A:true, C:true} yield A, C.
        /// </summary>
        public IReadOnlyList<string> CompleteRegistredBarcodes
        {
            get
            {
                var t1 = _addedBarcodesList.Where(x => x.Value).Select(x => x.Key).ToList();
                var t2 = _editedBarcodesList.Where(x => x.Value).Select(x => x.Key).ToList();
                var t3 = new List<string>();
                t3.AddRange(t1);
                t3.AddRange(t2);

                return t3.Distinct().ToList();
            }
        }
        /// <summary>
        /// Same union as above, for barcodes flagged unregistered.
        /// </summary>
        public IReadOnlyList<string> CompleteUnregistredBarcodes
        {
            get
            {
                var t1 = _addedBarcodesList.Where(x => !x.Value).Select(x => x.Key).ToList();
                var t2 = _editedBarcodesList.Where(x => !x.Value).Select(x => x.Key).ToList();
                var t3 = new List<string>();
                t3.AddRange(t1);
                t3.AddRange(t2);

                return t3.Distinct().ToList();
            }
        }

        /// <summary>
        /// Common synchronization message
        /// </summary>
        public string Message { get; private set; }

        public SynchronizationResult()
        {
            _errorsList = new Dictionary<string, SisotError>();
            _addedBarcodesList = new Dictionary<string, bool>();
            _editedBarcodesList = new Dictionary<string, bool>();
        }

        /// <summary>
        /// Add error identified barcode
        /// </summary>
        /// <param name="barcode">Error barcode</param>
        /// <param name="error">Error entity</param>
        /// <returns>Errors count</returns>
        public int AddErrorBarcode(string barcode, SisotError error)
        {
            // Throws ArgumentException if this barcode already has an error recorded; otherwise
            // returns the running error count.
            _errorsList.Add(barcode, error);
            return _errorsList.Count;
        }

        /// <summary>
        /// Returns the count of added barcodes after this one, whatever the registered flag.
        /// </summary>
        public int AddCompleteBarcode(string barcode, bool isRegProduct)
        {
            _addedBarcodesList.Add(barcode, isRegProduct);
            return _addedBarcodesList.Count;
        }

        public int AddEditBarcode(string barcode, bool isRegProduct)
        {
            _editedBarcodesList.Add(barcode, isRegProduct);
            return _editedBarcodesList.Count;
        }

        /// <summary>
        /// Update common syncronization message
        /// </summary>
        /// <param name="message"></param>
        public void UpdateSynchronizationMessage(string message)
        {
            // Overwrites any earlier message.
            Message = message;
        }
    }
}
