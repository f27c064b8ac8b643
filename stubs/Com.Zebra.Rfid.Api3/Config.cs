// Stands for the Zebra RFID API3 binding's reader configuration: trigger mode, antenna power,
// singulation, tag storage, batch mode and dynamic power optimisation, kept as set; the device status
// asked for comes to the event listeners as status events.
namespace Com.Zebra.Rfid.Api3
{
    /// <summary>
    /// Keeps configuration values as they are set, using single-member enums that have no effect on
    /// the simulated reads; GetDeviceStatus only raises a requested battery status event.
    /// </summary>
    public enum ENUM_TRIGGER_MODE { RfidMode }
    public enum SESSION { SessionS0 }
    public enum INVENTORY_STATE { InventoryStateA }
    public enum TAG_FIELD { AllTagFields }
    public enum BATCH_MODE { Disable }
    public enum DYNAMIC_POWER_OPTIMIZATION { Disable }

    public class DeviceStatus : Java.Lang.Object
    {
    }

    public class TagStorageSettings : Java.Lang.Object
    {
        public TAG_FIELD[] TagFields { get; private set; }

        public void SetTagFields(TAG_FIELD[] tagFields) => TagFields = tagFields;
    }

    public class Antennas : Java.Lang.Object
    {
        private readonly AntennaRfConfig _rfConfig = new AntennaRfConfig();
        private readonly SingulationControl _singulation = new SingulationControl();

        /// <summary>
        /// Every antenna id gets the same shared object in this stub.
        /// </summary>
        public AntennaRfConfig GetAntennaRfConfig(int antennaId) => _rfConfig;

        public SingulationControl GetSingulationControl(int antennaId) => _singulation;

        public class AntennaRfConfig : Java.Lang.Object
        {
            public long RfModeTableIndex { get; private set; }
            public int TransmitPowerIndex { get; set; }

            public void SetrfModeTableIndex(long index) => RfModeTableIndex = index;
        }

        public class SingulationControl : Java.Lang.Object
        {
            public SESSION Session { get; set; }
            public SingulationAction Action { get; } = new SingulationAction();

            public class SingulationAction : Java.Lang.Object
            {
                public INVENTORY_STATE InventoryState { get; set; }
                public bool PerformStateAwareSingulationAction { get; private set; }

                public void SetPerformStateAwareSingulationAction(bool value) => PerformStateAwareSingulationAction = value;
            }
        }
    }

    public class Config : Java.Lang.Object
    {
        private readonly RFIDReader _reader;

        internal Config(RFIDReader reader) => _reader = reader;

        public ENUM_TRIGGER_MODE TriggerMode { get; private set; }
        public Antennas Antennas { get; } = new Antennas();
        public TagStorageSettings TagStorageSettings { get; } = new TagStorageSettings();
        public BATCH_MODE BatchMode { get; private set; }
        public DYNAMIC_POWER_OPTIMIZATION DPOState { get; set; }

        public void SetTriggerMode(ENUM_TRIGGER_MODE mode, bool isRepeat) => TriggerMode = mode;

        public DeviceStatus GetDeviceStatus(bool battery, bool power, bool temperature)
        {
            if (battery)
                _reader.Events.RaiseStatus(new Events.StatusEventData(STATUS_EVENT_TYPE.BatteryEvent), true);
            return new DeviceStatus();
        }

        /// <summary>
        /// This body is empty here, while the library applies these settings to the reader.
        /// </summary>
        public void SetDefaultConfigurations(Antennas.AntennaRfConfig antennaRfConfig, Antennas.SingulationControl singulationControl, TagStorageSettings tagStorageSettings, bool bSaveToFlash, bool bResetToFactory)
        {
        }

        public void SetBatchMode(BATCH_MODE batchMode) => BatchMode = batchMode;
    }
}
