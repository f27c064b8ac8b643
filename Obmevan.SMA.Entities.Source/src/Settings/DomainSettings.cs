/*
 * Settings for container types, barcode uniqueness, the vendor barcode source, multiple scanning,
 * a scanner license key and barcode length validation. The type is marked only [Serializable],
 * with no data-contract names. The two length bounds are nullable, so an unset bound differs from
 * zero.
 */
using System;
using Obmevan.SMA.Entities.Source.Enums;

namespace Obmevan.SMA.Entities.Source.Settings
{
    [Serializable]
    public class DomainSettings
    {
        public bool IsDomainContainerTypes { get; set; }

        public bool UseUniqueBarcodes { get; set; }

        public VendorBarcodesSource VendorBarcodesSource { get; set; }

        public bool IsMultipleScanEnabled { get; set; }

        public string ScanditLicenseKey { get; set; }

        public bool IsBarcodeValidateEnabled { get; set; }

        public int? BarcodeValidateMinLength { get; set; }

        public int? BarcodeValidateMaxLength { get; set; }

    }
}
