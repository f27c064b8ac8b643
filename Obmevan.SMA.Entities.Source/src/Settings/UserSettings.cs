/*
 * Serializable data-contract record of a barcode input type, a time zone id and optional country
 * and language ids, where unset ids stay null.
 */
using System.Runtime.Serialization;
using System;

namespace Obmevan.SMA.Entities.Source.Settings
{
    [Serializable]
    [DataContract]
    public class UserSettings
    {
        [DataMember]
        public BarcodeInputType BarcodeInputType { get; set; }

        [DataMember]
        public string TimeZoneId { get; set; }

        [DataMember]
        public long? CountryId { get; set; }

        [DataMember]
        public long? LanguageId { get; set; }
    }
}
