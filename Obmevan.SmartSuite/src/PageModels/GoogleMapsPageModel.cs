/*
 * Loads the coordinates of the Folder given to Init into bindable Latitude and Longitude
 * properties. SetPinOnMapCommand sets new ones. Saving and clearing both go through
 * SaveOrResetCoordinatesInCurrentFolder, which calls the server and, on success, updates the
 * folder and local storage. The flags IsPinExist, IsUserClickedOnMap and IsRemovePinButtonVisible
 * record whether a pin is stored and whether one has been placed.
 * ProvideProtectionFromSetMultiplePins reads them to choose the confirmation shown before a save.
 * The coordinates last known to be stored are kept separately, and GetDataOfOldPin returns them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Obmevan.SmartSuite.Core.Entities;
using Obmevan.SmartSuite.Core.Entities.Folders;
using Obmevan.SmartSuite.Core.Enums;
using Obmevan.SmartSuite.Database;
using Obmevan.SmartSuite.Database.Interfaces;
using Obmevan.SmartSuite.PageModels.Bases;
using Obmevan.SmartSuite.Resources;
using Obmevan.SmartSuite.SL;
using Obmevan.SmartSuite.SL.Responses;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.PageModels
{
    /// <summary>
    /// Places, saves or removes the location pin of one folder. Any permission but None lets the
    /// user place a pin and shows the remove button.
    /// </summary>
    public class GoogleMapsPageModel : BasePageModel
    {
        private readonly ILocalStorage _localStorage;
        private readonly IServiceClient _serviceClient;

        public ICommand SetPinOnMapCommand => new Command<Tuple<double, double>>(ExecuteSetPinOnMapCommand);

        public ICommand ClearPinsListCommand => new Command(async () => await ExecuteClearPinsListCommand());

        private Folder _currentFolder;

        /// <summary>
        /// Coordinates last loaded or stored successfully. They are set in InitializeData and after
        /// each successful server call, and GetDataOfOldPin returns them.
        /// </summary>
        private double _oldLongitude;
        private double _oldLatitude;

        private double longitude;
        private double latitude;

        private bool isPinExist;
        private bool isPermissionsToEditGranted;
        private bool isRemovePinButtonVisible;
        private bool isUserClickedOnMap;

        public double Longitude
        {
            get => longitude;
            set
            {
                if (longitude == value) return;
                longitude = value;
                RaisePropertyChanged();
            }
        }

        public double Latitude
        {
            get => latitude;
            set
            {
                if (latitude == value) return;
                latitude = value;
                RaisePropertyChanged();
            }
        }

        public bool IsPinExist
        {
            get => isPinExist;
            set
            {
                if (isPinExist == value) return;
                isPinExist = value;
                RaisePropertyChanged();
            }
        }

        public bool IsPermissionsToEditGranted
        {
            get => isPermissionsToEditGranted;
            set
            {
                if (isPermissionsToEditGranted == value) return;
                isPermissionsToEditGranted = value;
                RaisePropertyChanged();
            }
        }

        public bool IsRemovePinButtonVisible
        {
            get => isRemovePinButtonVisible;
            set
            {
                if (isRemovePinButtonVisible == value) return;
                isRemovePinButtonVisible = value;
                RaisePropertyChanged();
            }
        }

        public bool IsUserClickedOnMap
        {
            get => isUserClickedOnMap;
            set
            {
                if (isUserClickedOnMap == value) return;
                isUserClickedOnMap = value;
                RaisePropertyChanged();
            }
        }

        public GoogleMapsPageModel(ILocalStorage localStorage, IServiceClient serviceClient)
        {
            _localStorage = localStorage;
            _serviceClient = serviceClient;
        }

        public override async void Init(object initData)
        {
            base.Init(initData);

            if (initData is Folder currentFolder) _currentFolder = currentFolder;

            await InitializeData();
        }

        private async Task InitializeData()
        {
            if (_currentFolder != null)
            {
                // Missing coordinates become 0, which IsLongitudeAndLatitudeInitialized then reads
                // as no pin.
                Longitude = _currentFolder.Longitude ?? 0;
                Latitude = _currentFolder.Latitude ?? 0;
                IsPinExist = IsLongitudeAndLatitudeInitialized();
                IsPermissionsToEditGranted = _currentFolder.Permission != FolderPermissionEnum.None;
                IsRemovePinButtonVisible = IsPermissionsToEditGranted && _currentFolder?.Latitude != null &&
                                           _currentFolder?.Longitude != null && IsPinExist;

                // Without a stored pin the page starts with IsUserClickedOnMap false, so saving
                // needs a tap on the map first.
                if (!IsPinExist) return;

                IsUserClickedOnMap = true;

                _oldLongitude = Longitude;
                _oldLatitude = Latitude;
            }
            else
            {
                // Without a folder there is nothing to edit, so the page alerts and closes itself.
                await CoreMethods.DisplayAlert(CommonRes.Alert,
                        SmartSuiteRes.ErrorThrownWhileDuringFolderInitialization, CommonRes.OK);
                await CoreMethods.PopPageModel();
            }
        }

        private void ExecuteSetPinOnMapCommand(Tuple<double, double> longitudeAndLatitude)
        {
            // The first tuple item is read as latitude and the second as longitude, the same order
            // GetDataOfOldPin returns.
            Latitude = longitudeAndLatitude.Item1;
            Longitude = longitudeAndLatitude.Item2;

            HideLoading();
        }

        public bool IsLongitudeAndLatitudeInitialized()
        {
            // Both values must be nonzero. Example: longitude 12.5 with latitude 0 gives false,
            // and so does (0, 0), the value a cleared pin has.
            return Math.Abs(Longitude) > 0 && Math.Abs(Latitude) > 0;
        }

        public void ShowLoadingForGoogleMaps()
        {
            ShowLoading($"        {CommonRes.Loading}        ");
        }
        
        public async void ShowNoAccessToGeoPositionError()
        {
            await CoreMethods.DisplayAlert(CommonRes.Alert,
                        SmartSuiteRes.ToWorkWithMapsAccessToGeopositioningShouldBeGranted, CommonRes.OK);
        }

        public async void ShowNoAddressesCantBeFoundError()
        {
            await CoreMethods.DisplayAlert(CommonRes.Alert,
                       SmartSuiteRes.NoAddressesCantBeFound, CommonRes.OK);
        }
        
        /// <summary>
        /// Asks for confirmation first, then zeroes the coordinates locally and asks the server to
        /// reset them. Returns false when the user declines or the server does not reset them.
        /// </summary>
        public async Task<bool> ExecuteClearPinsListCommand()
        {
            if (!await CoreMethods.DisplayAlert(CommonRes.Alert,
                SmartSuiteRes.RemoveSavedPin, CommonRes.Yes, CommonRes.Cancel))
                return false;

            ShowLoading(CommonRes.WaitPlease);

            // The on-screen values are zeroed before the call because GenerateGeoTagRequest reads
            // them. They are kept here so they can be put back if the reset fails.
            var previousLongitude = Longitude;
            var previousLatitude = Latitude;

            Longitude = 0;
            Latitude = 0;

            await SaveOrResetCoordinatesInCurrentFolder(true);

            HideLoading();

            // A successful reset copies the zeroed values into the folder. If the server does not
            // confirm, the folder keeps its old values, so this test sees the failure and restores
            // the pin. A null coordinate also counts as not reset.
            if (_currentFolder.Longitude != 0 || _currentFolder.Latitude != 0)
            {
                Longitude = previousLongitude;
                Latitude = previousLatitude;

                return false;
            }

            return true;
        }

        public async Task<bool> SaveLongitudeAndLatitude(Tuple<double, double> longitudeAndLatitude)
        {
            // Only the current Latitude and Longitude are sent; the tuple argument is not read.
            if (await ProvideProtectionFromSetMultiplePins())
            {
                await SaveOrResetCoordinatesInCurrentFolder();
                HideLoading();

                return true;
            }

            return false;
        }

        private async Task<bool> ProvideProtectionFromSetMultiplePins()
        {
            // Declining a confirmation, or never placing a pin, returns false, and
            // SaveLongitudeAndLatitude then sends nothing.
            if (IsUserClickedOnMap == false)
            {
                await CoreMethods.DisplayAlert(CommonRes.Alert, SmartSuiteRes.SetPinToSaveIt, CommonRes.OK);

                return false;
            }

            if (IsPinExist == false)
            {
                var result = await CoreMethods.DisplayAlert(CommonRes.Alert,
                    SmartSuiteRes.AreYouSureYouWantToSavePin, CommonRes.Yes, CommonRes.Cancel);

                // Cleared whether the user confirms or cancels, so a further save needs a new tap
                // on the map.
                IsUserClickedOnMap = false;

                return result;
            }
            else
            {
                //Show warning
                return await CoreMethods.DisplayAlert(CommonRes.Alert,
                    SmartSuiteRes.AnothePinSaved, CommonRes.Yes, CommonRes.Cancel);
            }
        }

        private async Task SaveOrResetCoordinatesInCurrentFolder(bool isResetShouldBePerformed = false)
        {
            // Loading is hidden here only on success; callers hide it themselves afterwards.
            ShowLoading(CommonRes.WaitPlease);

            RequestResult<bool, SL.Enums.GeneralResponseStatus> result;
            
            if (!isResetShouldBePerformed)
            {
                result = await _serviceClient.SetGeoTagToFolder(GenerateGeoTagRequest());
            }
            else
            {
                result = await _serviceClient.ResetFolderGeoTag(GenerateGeoTagRequest(), _currentFolder.FolderId);
            }

            // When the server reports failure, the folder, local storage and old-pin values all
            // stay unchanged.
            if (result.Result)
            {
                IsRemovePinButtonVisible = isResetShouldBePerformed ? false : true;

                if (isResetShouldBePerformed)
                {
                    IsPinExist = false;
                    IsUserClickedOnMap = false;
                }

                // After a reset these are the zeroed values, which is what
                // ExecuteClearPinsListCommand tests afterwards.
                _currentFolder.Longitude = Longitude;
                _currentFolder.Latitude = Latitude;

                await _localStorage.SaveFoldersAsync(new List<Folder> {_currentFolder});

                _oldLongitude = Longitude;
                _oldLatitude = Latitude;

                HideLoading();
            }
        }

        private SetGeoTagRequest GenerateGeoTagRequest()
        {
            return new SetGeoTagRequest
            {
                FolderId = _currentFolder.FolderId,
                Latitude = Latitude,
                Longitude = Longitude
            };
        }

        public Tuple<double, double> GetDataOfOldPin()
        {
            return new Tuple<double, double>(_oldLatitude, _oldLongitude);
        }

        public async void ShowNotification(bool isDeleteModeActive)
        {
            HideLoading();

            await ShowNotificationAsync(CommonRes.Info,
                    isDeleteModeActive ? SmartSuiteRes.PinHasBeenRemoved : SmartSuiteRes.PinHasBeenSaved);
        }
    }
}
