/*
 * Holds one process-wide RfidReader: the platform code registers the Zebra and Tsl factories,
 * Start builds a reader from them and publishes it as Current, and ChangeSdk forwards to that
 * reader. Start must run before ChangeSdk, because ChangeSdk casts Current to RfidReader.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace RFID.IO.Zebra
{
    public static class CrossZebraReader
    {
        public static IRfidReader Current { get; set; }

        static Func<IRfidReader> Zebra { get; set; }

        static Func<IRfidReader> Tsl { get; set; }

        static Action<Action> UiDelegat { get; set; }

        public static void SetZebraReader(Func<IRfidReader> zebra)
        {
            Zebra = zebra;
        }

        public static void SetTslReader(Func<IRfidReader> tsl)
        {
            Tsl = tsl;
        }

        public static void Start()
        {
            var reader = new RfidReader(Zebra, Tsl);
            reader.Start();

            Current = reader;
        }

        public static Task ChangeSdk(ReaderSdk sdk)
        {
            return ((RfidReader)Current).ChangeSdk(sdk);
        }
    }
}
