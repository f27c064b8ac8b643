/*
 * Drive the Zebra wrapper on Android from start to finish. Each test puts a ReaderDevice into the
 * static Readers.InRange list and calls ZebraReader.Init before using CrossZebraReader.Current. It
 * subscribes to events before it connects or changes the device list, so no event can be missed.
 * Parallel runs are turned off because Readers.InRange and CrossZebraReader.Current are shared by
 * every test. The first two tests leave their devices in range, so each device gets its own name
 * and address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Com.Zebra.Rfid.Api3;
using RFID.IO.Zebra;
using RFID.IO.Zebra.Android;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Rfid.Android.Tests
{
    public class ZebraReaderTests
    {
        [Fact]
        public async Task StartedReaderConnectsInventoriesWithUserMemoryAndWritesTags()
        {
            var device = new ReaderDevice("RFD8500 17", "00:15:83:3A:0B:11");
            device.RFIDReader.TagField.Add(new TagMemory { Epc = "E28011606000020A1B2C3D01", User = "11112222" });
            device.RFIDReader.TagField.Add(new TagMemory { Epc = "E28011606000020A1B2C3D02", User = "33334444" });
            Readers.InRange.Add(device);
            ZebraReader.Init();
            var reader = CrossZebraReader.Current;
            var tagsRead = new TaskCompletionSource<Tag[]>();
            // TrySetResult keeps only the first batch of tags, so further inventory rounds that
            // arrive before StopInventory cannot fault the test.
            reader.TagRead += (sender, tags) => tagsRead.TrySetResult(tags);

            await reader.ConnectReaderAsync((await reader.GetAvailableReadersAsync()).Single(d => d.Name == "RFD8500 17"));
            Assert.True(reader.IsConnected);
            // Offset and length count 16-bit words of the user bank, four hex digits each. Word 1
            // of "11112222" is "2222" and word 1 of "33334444" is "4444", which is what the
            // assertion below expects.
            Assert.True(reader.PerformInventory(MemoryDatabank.User, 1, 1));
            var read = await tagsRead.Task.WaitAsync(TimeSpan.FromSeconds(5));
            reader.StopInventory();

            Assert.Equal(new[] { ("E28011606000020A1B2C3D01", "2222"), ("E28011606000020A1B2C3D02", "4444") }, read.Select(t => (t.Id, t.MemoryBankData)));
            // All eight digits go to the second tag. Reading its words 0 and 1, by EPC, gives back
            // exactly what was written.
            reader.Write(read[1], new TagContent { Content = "ABCD0123" });
            Assert.Equal("ABCD0123", reader.Read(read[1].Id, MemoryDatabank.User, 0, 2).Content);
        }

        [Fact]
        public async Task ConnectingReportsTheBatteryLevelOfTheDevice()
        {
            // The nested initializer sets BatteryLevel on the device's existing RFIDReader object
            // rather than replacing that object.
            var device = new ReaderDevice("RFD40 5", "00:15:83:3A:0B:15", "RFD40") { RFIDReader = { BatteryLevel = 42 } };
            Readers.InRange.Add(device);
            ZebraReader.Init();
            var status = new TaskCompletionSource<ReaderStatus>();
            CrossZebraReader.Current.StatusEvent += (sender, e) => status.TrySetResult(e);

            // The ZebraDevice carries only a name, so the test relies on the name alone to match
            // the device in range.
            await CrossZebraReader.Current.ConnectReaderAsync(new ZebraDevice { Name = "RFD40 5" });

            Assert.Equal(42, (await status.Task.WaitAsync(TimeSpan.FromSeconds(5))).BatteryInfo.Level);
        }

        [Fact]
        public async Task SwitchingAReaderOnAndOffRaisesTheAppearanceEvent()
        {
            ZebraReader.Init();
            var appearances = new List<bool>();
            CrossZebraReader.Current.ReaderAppearanceEvent += (sender, appeared) => appearances.Add(appeared);
            var device = new ReaderDevice("RFD40 6", "00:15:83:3A:0B:16", "RFD40");

            Readers.InRange.Add(device);
            Readers.InRange.Remove(device);
            // The empty main-thread call runs after work already queued for the main thread, so
            // appearance events raised there are in the list before the check.
            await Xamarin.Essentials.MainThread.InvokeOnMainThreadAsync(() => { });

            Assert.Equal(new[] { true, false }, appearances);
        }
    }
}
