/*
 * Test CrossZebraReader against StandInReader devices and StandInTag tags. The constructor runs
 * anew for each test: it clears the static InRange list and adds the single reader RFD-1 holding
 * tag A. It then points both reader slots at TslReader, starts CrossZebraReader and switches the
 * scanner off. Each test connects through ConnectAsync, which picks RFD-1 from the available
 * readers, and checks what inventory, read, write, trigger and connection calls give. Parallel
 * runs are off because InRange and CrossZebraReader.Current are static and shared between tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RFID.IO.Zebra;
using RFID.IO.Zebra.TechnologySolutionsLib;
using TechnologySolutions.Rfid.AsciiProtocol.Transports.Connections;
using Xamarin.Essentials;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Rfid.Tests
{
    public class CrossZebraReaderTests
    {
        /// <summary>
        /// Each EPC is 24 hex digits, that is six 16-bit words.
        /// </summary>
        const string EpcA = "E20000000000000000000001", EpcB = "E20000000000000000000002";
        readonly StandInReader _device = new StandInReader("RFD-1", "1128000123");
        /// <summary>
        /// User memory holds eight words, "0011" through "EEFF", so every word offset reads back a
        /// distinct, known value.
        /// </summary>
        readonly StandInTag _tagA = new StandInTag { Epc = EpcA, Tid = "E2801130", User = "00112233445566778899AABBCCDDEEFF", Rssi = -40 };

        public CrossZebraReaderTests()
        {
            StandInReader.InRange.Clear();
            StandInReader.InRange.Add(_device);
            _device.Field.Add(_tagA);
            // The Zebra kit (RFID.IO.Zebra.Android) needs Android, so its slot gets the TSL reader as well.
            CrossZebraReader.SetTslReader(() => new TslReader());
            CrossZebraReader.SetZebraReader(() => new TslReader());
            CrossZebraReader.Start();
            // While the scanner is off, an inventory reports no tags. Tests that expect reads
            // switch it on first.
            CrossZebraReader.Current.EnableOrDisableScanner(false);
        }

        async Task ConnectAsync()
        {
            var device = (await CrossZebraReader.Current.GetAvailableReadersAsync()).Single(d => d.Name == "RFD-1");
            await CrossZebraReader.Current.ConnectReaderAsync(device);
        }

        [Fact]
        public async Task Connect_then_disconnect()
        {
            await ConnectAsync();
            Assert.True(CrossZebraReader.Current.IsConnected);

            CrossZebraReader.Current.Disconnect();
            Assert.False(CrossZebraReader.Current.IsConnected);
        }

        [Fact]
        public async Task Inventory_reports_new_tags_once_the_scan_is_armed()
        {
            var reads = new List<string[]>();
            var next = new TaskCompletionSource<bool>();
            CrossZebraReader.Current.TagRead += (s, tags) => { reads.Add(tags.Select(t => t.Id).ToArray()); next.TrySetResult(true); };
            await ConnectAsync();

            // The scanner is still off, so this round must raise no TagRead. Only the armed round
            // below reports, and it gives A and B in one batch.
            CrossZebraReader.Current.PerformInventory(MemoryDatabank.Epc, 0, 0);
            _device.Field.Add(new StandInTag { Epc = EpcB, Tid = "E2801131", User = "0000000000000000", Rssi = -60 });
            CrossZebraReader.Current.EnableOrDisableScanner(true);
            CrossZebraReader.Current.PerformInventory(MemoryDatabank.Epc, 0, 0);
            await next.Task.WaitAsync(TimeSpan.FromSeconds(5));
            Assert.Equal(new[] { EpcA, EpcB }, reads.Single());

            next = new TaskCompletionSource<bool>();
            // A and B were reported already, so this round finds nothing new and raises no event.
            // The next round reports only the third tag, and Count being 2 shows that no empty
            // batch was raised.
            CrossZebraReader.Current.PerformInventory(MemoryDatabank.Epc, 0, 0);
            _device.Field.Add(new StandInTag { Epc = "E20000000000000000000003", Tid = "E2801132", User = "0000000000000000" });
            CrossZebraReader.Current.PerformInventory(MemoryDatabank.Epc, 0, 0);
            await next.Task.WaitAsync(TimeSpan.FromSeconds(5));
            Assert.Equal(new[] { "E20000000000000000000003" }, reads.Last());
            Assert.Equal(2, reads.Count);
        }

        /// <summary>
        /// On Gen2 tags, EPC bank words 0 and 1 hold the CRC and PC, so the EPC starts at word 2
        /// and spans six words. User word 1 is "2233" and word 2 is "4455", which gives "22334455".
        /// </summary>
        [Theory]
        [InlineData(MemoryDatabank.Epc, 2, 6, EpcA)]
        [InlineData(MemoryDatabank.Tid, 0, 2, "E2801130")]
        [InlineData(MemoryDatabank.User, 1, 2, "22334455")]
        public async Task Read_returns_the_bank_data(MemoryDatabank bank, int offset, int length, string expected)
        {
            await ConnectAsync();

            Assert.Equal(expected, CrossZebraReader.Current.Read(EpcA, bank, offset, length).Content);
        }

        [Fact]
        public async Task Write_then_read_returns_what_was_written_to_the_selected_tag_only()
        {
            var other = new StandInTag { Epc = EpcB, Tid = "E2801131", User = "0000000000000000", Rssi = -60 };
            _device.Field.Add(other);
            await ConnectAsync();

            // Sixteen hex digits are four words, written from user word 0 of the tag chosen by
            // EPC. The other tag's User string must stay exactly as it was.
            CrossZebraReader.Current.Write(EpcA, new TagContent { Content = "CAFEBABE12345678" });

            Assert.Equal("CAFEBABE12345678", CrossZebraReader.Current.Read(EpcA, MemoryDatabank.User, 0, 4).Content);
            Assert.Equal("0000000000000000", other.User);
        }

        [Fact]
        public async Task Trigger_press_reads_the_field_and_connection_changes_are_reported()
        {
            var reader = CrossZebraReader.Current;
            var events = new List<string>();
            var read = new TaskCompletionSource<string[]>();
            reader.ReaderConnectionEvent += (s, connected) => events.Add("connected " + connected);
            // As RfidManager does, a press starts an inventory.
            reader.TriggerEvent += (s, pressed) =>
            {
                events.Add("pressed " + pressed);
                if (pressed) reader.PerformInventory(MemoryDatabank.Epc, 0, 0);
            };
            reader.TagRead += (s, tags) => read.TrySetResult(tags.Select(t => t.Id).ToArray());
            // The scanner is switched on before connecting, so the inventory the trigger starts
            // reports tag A.
            reader.EnableOrDisableScanner(true);
            await ConnectAsync();

            _device.Trigger(true);
            Assert.Equal(new[] { EpcA }, await read.Task.WaitAsync(TimeSpan.FromSeconds(5)));
            _device.Trigger(false);
            reader.Disconnect();
            // The empty main-thread call runs after work already queued for the main thread, so a
            // disconnection event raised there is in the list before the order is checked.
            await MainThread.InvokeOnMainThreadAsync(() => { });

            Assert.Equal(new[] { "connected True", "pressed True", "pressed False", "connected False" }, events);
        }

        [Fact]
        public async Task Two_word_write_lands_and_reads_back()
        {
            await ConnectAsync();

            CrossZebraReader.Current.Write(EpcA, new TagContent { Content = "CAFE1234" });

            // Only words 0 and 1 change. Words 2 and 3 keep "4455" and "6677" from tag A's user
            // memory, so the read ends with "44556677".
            Assert.Equal("CAFE123444556677", CrossZebraReader.Current.Read(EpcA, MemoryDatabank.User, 0, 4).Content);
        }

        [Theory]
        [InlineData(-90, 0)]
        [InlineData(-47, 50)]
        [InlineData(-10, 100)]
        public void Distance_maps_clamped_rssi_to_0_100(int rssi, int distance)
        {
            // The end values -90 and -10 map to 0 and 100, and -47 maps to 50.
            Assert.Equal(distance, new Tag { Rssi = rssi }.CalculateDistance());
        }
    }
}
