/*
 * Serializable data-contract wrapper around the list of catalogue-number autocomplete rows;
 * Products stays null unless filled.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Obmevan.SMA.Entities.Source.SearchProducts.CatNumber
{
    [Serializable]
    [DataContract]
    public class SearchByCatNumberAutoCompleteResponce
    {
        [DataMember]
        public List<CatNumberAutoCompleteResponce> Products { get; set; }
    }
}
