/*
 * Holds descriptive and status values for an RFID reader (model, image, serial numbers, firmware
 * and bootloader versions, battery, date, time and carrier power limits) as bindable properties.
 * Each setter stores its value and then raises PropertyChanged with its own name, so bound views
 * refresh on every assignment. ClearInformation resets most of these values through those same
 * setters, so listeners are told about each reset.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RFID.IO.Zebra.TechnologySolutionsLib
{
    public class ReaderInformation : INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// Placeholder version that ClearInformation writes back; the version fields start with the
        /// same literal.
        /// </summary>
        public const string EmptyVersion = "v0.0.0";

        private string _model = string.Empty;
        private string _imageUri = string.Empty;
        private string _serialNumber = string.Empty;
        private string _radioSerialNumber = string.Empty;
        private string _antennaSerialNumber = string.Empty;
        private string _firmware = "v0.0.0";
        private string _bootloader = "v0.0.0";
        private string _radioFirmware = "v0.0.0";
        private string _radioBootloader = "v0.0.0";
        private int _battery = 0;
        /// <summary>
        /// Date and Time are kept as separate DateTime values, and DateTime.MinValue marks both as
        /// unset.
        /// </summary>
        private DateTime _date = DateTime.MinValue;
        private DateTime _time = DateTime.MinValue;
        private int _carrierPower = 0;
        private int _minimumCarrierPower = 0;
        private int _maximumCarrierPower = 0;
        #endregion

        #region Properties
        /// <summary>
        /// Setters never compare old and new values, so assigning the current value still raises
        /// PropertyChanged.
        /// </summary>
        public string Model { get => _model; set { _model = value; OnPropertyChanged(); } }
        public string ImageUri { get => _imageUri; set { _imageUri = value; OnPropertyChanged(); } }
        public string SerialNumber { get => _serialNumber; set { _serialNumber = value; OnPropertyChanged(); } }
        public string RadioSerialNumber { get => _radioSerialNumber; set { _radioSerialNumber = value; OnPropertyChanged(); } }
        public string AntennaSerialNumber { get => _antennaSerialNumber; set { _antennaSerialNumber = value; OnPropertyChanged(); } }
        public string Firmware { get => _firmware; set { _firmware = value; OnPropertyChanged(); } }
        public string Bootloader { get => _bootloader; set { _bootloader = value; OnPropertyChanged(); } }
        public int MaximumCarrierPower { get => _maximumCarrierPower; set { _maximumCarrierPower = value; OnPropertyChanged(); } }
        public int MinimumCarrierPower { get => _minimumCarrierPower; set { _minimumCarrierPower = value; OnPropertyChanged(); } }
        public string RadioFirmware { get => _radioFirmware; set { _radioFirmware = value; OnPropertyChanged(); } }
        public string RadioBootloader { get => _radioBootloader; set { _radioBootloader = value; OnPropertyChanged(); } }
        public int Battery { get => _battery; set { _battery = value; OnPropertyChanged(); } }
        public DateTime Date { get => _date; set { _date = value; OnPropertyChanged(); } }
        public DateTime Time { get => _time; set { _time = value; OnPropertyChanged(); } }
        public int CarrierPower { get => _carrierPower; set { _carrierPower = value; OnPropertyChanged(); } }
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Methods
        /// <summary>
        /// Resets through the properties rather than the fields, giving one notification per
        /// property, 13 in all. Model and ImageUri are left as they are. Battery becomes -1 here,
        /// while a new instance starts it at 0.
        /// </summary>
        public void ClearInformation()
        {
            SerialNumber = string.Empty;
            RadioSerialNumber = string.Empty;
            AntennaSerialNumber = string.Empty;
            Bootloader = EmptyVersion;
            Firmware = EmptyVersion;
            RadioBootloader = EmptyVersion;
            RadioFirmware = EmptyVersion;
            MaximumCarrierPower = 0;
            MinimumCarrierPower = 0;
            Battery = -1;
            CarrierPower = 0;
            Date = DateTime.MinValue;
            Time = DateTime.MinValue;
        }

        /// <summary>
        /// CallerMemberName supplies the calling setter's name, so the Battery setter raises
        /// "Battery". With no subscribers, the null-conditional call does nothing.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
