/*
 * A static class that keeps the app's session, UI, scanning and RFID preferences in the persistent
 * key/value store from Plugin.Settings. Each property reads its value with a fallback default and
 * writes through AddOrUpdateValue, so callers use plain static properties instead of store calls.
 * Each key string matches its property name, and enums are stored as their int value.
 * ClearEverything wipes the whole store but first captures the three RFID reader settings and
 * writes them back afterwards, so only those survive a reset.
 */
using System;
using Obmevan.SMA.Entities.Source.Enums;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using RFID.IO.Zebra;

namespace Obmevan.SMA.Database
{
    public static class ApplicationSettings
    {

        /// <summary>
        /// Expression-bodied, so CrossSettings.Current is fetched on every access rather than
        /// cached in a field.
        /// </summary>
        static ISettings AppSettings => CrossSettings.Current;


        /// <summary>
        /// Reads 0 until first written. The int default picks the int overload of
        /// GetValueOrDefault, so the value is stored as an int.
        /// </summary>
        public static int Platform
        {
            get => AppSettings.GetValueOrDefault("Platform", default(int));
            set => AppSettings.AddOrUpdateValue("Platform", value);
        }
        /// <summary>
        /// Unset string keys in this class read as string.Empty rather than null, except
        /// ScanditLicenseKey and RefreshTokenSso.
        /// </summary>
        public static string AppVersion
        {
            get => AppSettings.GetValueOrDefault("AppVersion", string.Empty);
            set => AppSettings.AddOrUpdateValue("AppVersion", value);
        }
        
        public static int UserId
        {
            get => AppSettings.GetValueOrDefault("UserId", default(int));
            set => AppSettings.AddOrUpdateValue("UserId", value);
        }

        /// <summary>
        /// A value written under a given key is only found again by that exact string, so renaming
        /// a key silently drops what users have already stored.
        /// </summary>
        public static string Token
        {
            get => AppSettings.GetValueOrDefault("Token", string.Empty);
            set => AppSettings.AddOrUpdateValue("Token", value);

        }

        public static string JwtToken
        {
            get => AppSettings.GetValueOrDefault("JwtToken", string.Empty);
            set => AppSettings.AddOrUpdateValue("JwtToken", value);

        }

        public static string UserDomain
        {
            get => AppSettings.GetValueOrDefault("UserDomain", string.Empty);
            set => AppSettings.AddOrUpdateValue("UserDomain", value);
        }

        public static string UserName
        {
            get => AppSettings.GetValueOrDefault("UserName", string.Empty);
            set => AppSettings.AddOrUpdateValue("UserName", value);
        }

        public static bool RememberMe
        {
            get => AppSettings.GetValueOrDefault("RememberMe", false);
            set => AppSettings.AddOrUpdateValue("RememberMe", value);
        }




        /// <summary>
        /// One of the few settings whose default is not the type's zero value: notifications read
        /// as on until something stores false.
        /// </summary>
        public static bool IsShowLocalNotification
        {
            get => AppSettings.GetValueOrDefault("IsShowLocalNotification", true);
            set => AppSettings.AddOrUpdateValue("IsShowLocalNotification", value);
        }

        public static bool IsShowDialogAboutSwitchMode
        {
            get => AppSettings.GetValueOrDefault("IsShowDialogAboutSwitchMode", false);
            set => AppSettings.AddOrUpdateValue("IsShowDialogAboutSwitchMode", value);
        }

        public static bool IsDialogAboutEnableOnlineModeShouldBeHid
        {
            get => AppSettings.GetValueOrDefault("IsDialogAboutEnableOnlineModeShouldBeHid", false);
            set => AppSettings.AddOrUpdateValue("IsDialogAboutEnableOnlineModeShouldBeHid", value);
        }

        public static bool IsShowDialogOnlineShouldBeExecuted
        {
            get => AppSettings.GetValueOrDefault("IsShowDialogOnlineShouldBeExecuted", false);
            set => AppSettings.AddOrUpdateValue("IsShowDialogOnlineShouldBeExecuted", value);
        }

        public static bool IsDialogAboutEnableOfflineModeShouldBeHid
        {
            get => AppSettings.GetValueOrDefault("IsDialogAboutEnableOfflineModeShouldBeHid", false);
            set => AppSettings.AddOrUpdateValue("IsDialogAboutEnableOfflineModeShouldBeHid", value);
        }

        public static bool IsShowDialogOfflineShouldBeExecuted
        {
            get => AppSettings.GetValueOrDefault("IsShowDialogOfflineShouldBeExecuted", false);
            set => AppSettings.AddOrUpdateValue("IsShowDialogOfflineShouldBeExecuted", value);
        }

        /// <summary>
        /// Stored as an int and cast back without validation. An unset key gives the enum value for
        /// 0, and any stored int converts even if no member matches it.
        /// </summary>
        public static UserModeEnum CurrentAppMode
        {
            get => (UserModeEnum)AppSettings.GetValueOrDefault("CurrentAppMode", default(int));
            set => AppSettings.AddOrUpdateValue("CurrentAppMode", (int)value);
        }
        public static string SearchParameterValue
        {
            get => AppSettings.GetValueOrDefault("SearchParameterValue", string.Empty);
            set => AppSettings.AddOrUpdateValue("SearchParameterValue", value);
        }
        public static string SelectedLatestFolder
        {
            get => AppSettings.GetValueOrDefault("SelectedLatestFolder", string.Empty);
            set => AppSettings.AddOrUpdateValue("SelectedLatestFolder", value);
        }

        public static bool IsMultiScanActive
        {
            get => AppSettings.GetValueOrDefault("IsMultiScanActive", false);
            set => AppSettings.AddOrUpdateValue("IsMultiScanActive", value);
        }

        public static bool IsRFIDScannerActivated
        {
            get => AppSettings.GetValueOrDefault("IsRFIDScannerActivated", false);
            set => AppSettings.AddOrUpdateValue("IsRFIDScannerActivated", value);
        }


        public static int SelectedLatestFolderId
        {
            get => AppSettings.GetValueOrDefault("SelectedLatestFolderId", default(int));
            set => AppSettings.AddOrUpdateValue("SelectedLatestFolderId", value);
        }



        /// <summary>
        /// The empty literal here behaves the same as string.Empty elsewhere and selects the string
        /// overload.
        /// </summary>
        public static string SelectedFolderIdsSequention
        {
            get => AppSettings.GetValueOrDefault("SelectedFolderIdsSequention", ""); 
            set => AppSettings.AddOrUpdateValue("SelectedFolderIdsSequention", value);
        }


        public static int SelectedLatestDefaultFolderId
        {
            get => AppSettings.GetValueOrDefault("SelectedLatestDefaultFolderId", default(int));
            set => AppSettings.AddOrUpdateValue("SelectedLatestDefaultFolderId", value);
        }

        public static string SelectedLatestOwner
        {
            get => AppSettings.GetValueOrDefault("SelectedLatestOwner", string.Empty);
            set => AppSettings.AddOrUpdateValue("SelectedLatestOwner", value);
        }

        public static int SelectedLatestStatus
        {
            get => AppSettings.GetValueOrDefault("SelectedLatestStatus", default(int));
            set => AppSettings.AddOrUpdateValue("SelectedLatestStatus", value);
        }

        public static int SelectedLatestOwnerId
        {
            get => AppSettings.GetValueOrDefault("SelectedLatestOwnerId", default(int));
            set => AppSettings.AddOrUpdateValue("SelectedLatestOwnerId", value);
        }

        public static bool IsCameraDefaultInputType
        {
            get => AppSettings.GetValueOrDefault("IsCameraDefaultInputType", false);
            set => AppSettings.AddOrUpdateValue("IsCameraDefaultInputType", value);
        }

        /// <summary>
        /// Defaults to -1, not 0, so callers can tell an unset folder from any stored id.
        /// </summary>
        public static int CurrentFolderId
        {
            get => AppSettings.GetValueOrDefault("CurrentFolderId", -1);
            set => AppSettings.AddOrUpdateValue("CurrentFolderId", value);
        }

        public static string TimeZoneId
        {
            get => AppSettings.GetValueOrDefault("TimeZoneId", string.Empty);
            set => AppSettings.AddOrUpdateValue("TimeZoneId", value);
        }

        public static bool IsDomainContainerTypes
        {
            get => AppSettings.GetValueOrDefault("IsDomainContainerTypes", false);
            set => AppSettings.AddOrUpdateValue("IsDomainContainerTypes", value);
        }

        /// <summary>
        /// default(long) selects the long overload. Changing the default to an int literal would
        /// read and write under a different stored type.
        /// </summary>
        public static long CountryId
        {
            get => AppSettings.GetValueOrDefault("CountryId", default(long));
            set => AppSettings.AddOrUpdateValue("CountryId", value);
        }

        public static long LanguageId
        {
            get => AppSettings.GetValueOrDefault("LanguageId", default(long));
            set => AppSettings.AddOrUpdateValue("LanguageId", value);
        }

        public static bool UseUniqueBarcodes
        {
            get => AppSettings.GetValueOrDefault("UseUniqueBarcodes", false);
            set => AppSettings.AddOrUpdateValue("UseUniqueBarcodes", value);
        }

        public static bool IsMultipleScanEnabled
        {
            get => AppSettings.GetValueOrDefault("IsMultipleScanEnabled", false);
            set => AppSettings.AddOrUpdateValue("IsMultipleScanEnabled", value);
        }


        /// <summary>
        /// The (string)null cast is needed because a bare null cannot pick between the
        /// reference-type overloads of GetValueOrDefault. It also makes an unset key read as null
        /// instead of empty.
        /// </summary>
        public static string ScanditLicenseKey
        {
            get => AppSettings.GetValueOrDefault("ScanditLicenseKey", (string)null);
            set => AppSettings.AddOrUpdateValue("ScanditLicenseKey", value);
        }

        public static bool IsBarcodeValidateEnabled
        {
            get => AppSettings.GetValueOrDefault("IsBarcodeValidateEnabled", false);
            set => AppSettings.AddOrUpdateValue("IsBarcodeValidateEnabled", value);
        }
        /// <summary>
        /// Both bounds read 0 until written. They are stored independently, so writing one does not
        /// change the other.
        /// </summary>
        public static int BarcodeValidateMinLength
        {
            get => AppSettings.GetValueOrDefault("BarcodeValidateMinLength", default(int));
            set => AppSettings.AddOrUpdateValue("BarcodeValidateMinLength", value);
        }
        public static int BarcodeValidateMaxLength
        {
            get => AppSettings.GetValueOrDefault("BarcodeValidateMaxLength", default(int));
            set => AppSettings.AddOrUpdateValue("BarcodeValidateMaxLength", value);
        }

        public static int VendorBarcodesSource
        {
            get => AppSettings.GetValueOrDefault("VendorBarcodesSource", default(int));
            set => AppSettings.AddOrUpdateValue("VendorBarcodesSource", value);
        }

        /// <summary>
        /// An unset key returns default(DateTime), which is DateTime.MinValue.
        /// </summary>
        public static DateTime LastChangeAppModeTime
        {
            get => AppSettings.GetValueOrDefault("LastChangeAppModeTime", default(DateTime));
            set => AppSettings.AddOrUpdateValue("LastChangeAppModeTime", value);
        }

        /// <summary>
        /// The enum is persisted as an int. When nothing is stored, the getter casts the literal 2
        /// to MemoryDatabank, so the default depends on which member has that value.
        /// </summary>
        public static MemoryDatabank MemoryDatabank
        {
            get => (MemoryDatabank)AppSettings.GetValueOrDefault("MemoryDatabank", 2);
            set => AppSettings.AddOrUpdateValue("MemoryDatabank", (int)value);
        }

        public static int RfidWordOffset
        {
            get => AppSettings.GetValueOrDefault("RfidWordOffset", default(int));
            set => AppSettings.AddOrUpdateValue("RfidWordOffset", value);
        }

        /// <summary>
        /// Defaults to 4 rather than 0. Unlike most settings here, a reader that never configured
        /// this still gets a non-zero length.
        /// </summary>
        public static int RfidWordLength
        {
            get => AppSettings.GetValueOrDefault("RfidWordLength", 4);
            set => AppSettings.AddOrUpdateValue("RfidWordLength", value);
        }
        public static string RefreshTokenSso
        {
            get => AppSettings.GetValueOrDefault("RefreshTokenSso", (string)null); 
            set => AppSettings.AddOrUpdateValue("RefreshTokenSso", value);
        }
        /// <summary>
        /// Capture, clear, restore: the three RFID values must be read before Clear because their
        /// getters read the store, and after Clear they would return defaults. Every other key,
        /// including tokens and user identity, is removed.
        /// </summary>
        public static void ClearEverything()
        {
            MemoryDatabank tmpMemoryDatabank = MemoryDatabank;
            int tmpRfidWordOffset = RfidWordOffset;
            // If these keys were never written, the getters return their defaults (databank 2,
            // offset 0, length 4). The restore below then writes those defaults into the store, so
            // after a clear they are stored values rather than fallbacks.
            int tmpRfidWordLength = RfidWordLength;

            // Clear removes all keys from the store. Any setting not captured above reads as its
            // default afterwards, for example CurrentFolderId as -1 and IsShowLocalNotification as
            // true.
            AppSettings.Clear();

            // Restored values go through the normal setters, so MemoryDatabank is stored again as
            // its int. For example, an offset of 8 saved before the call reads as 8 after it.
            MemoryDatabank = tmpMemoryDatabank;
            RfidWordOffset = tmpRfidWordOffset;
            RfidWordLength = tmpRfidWordLength;
        }
    }
}
