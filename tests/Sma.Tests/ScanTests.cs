/*
 * Exercises two scan paths against synced-down test data: barcode multi-scan and RFID tag pairing.
 * The barcode test feeds a barcode-to-count map into MultiScannerManager. It checks that a known
 * barcode is moved to the scan location while an unknown one becomes an unsyncable draft, then
 * rescans with the earlier list. The RFID test registers a reader device holding two tags and
 * collects them through RfidManager's TagsRead event. It then pairs them with RfidPCPairsManager
 * and sends the unpaired tag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Com.Zebra.Rfid.Api3;
using Obmevan.SMA.BL.Managers;
using Obmevan.SMA.Database;
using Obmevan.SMA.Database.Schema;
using Obmevan.SMA.Entities.Source.Inventory;
using Obmevan.SMA.Entities.Source.RFID;
using RFID.IO.Zebra;
using RFID.IO.Zebra.Android;
using Xunit;

namespace Sma.Tests
{
    public class ScanTests : SmaJobs
    {
        const string PairedTag = "E20000172211014418900001", NewTag = "E28011606000020A1B2C3D99";

        [Fact]
        public async Task MultiScan_MovesKnownContainersAndDraftsUnknownBarcodes()
        {
            await SyncDownAsync();
            var multiScan = new MultiScannerManager(Storage, Client, null, null, Wizard);
            multiScan.SetLocalizedNotSpecifiedString("Not specified");

            // The map value is the number of reads, so the unknown barcode read twice becomes a
            // draft with Quantity 2.
            var (items, _) = await multiScan.CreateMultipleInventoryItemsAfterScan(new Dictionary<string, int> { ["100001"] = 1, ["999999"] = 2 },
                InChemistryLab(), new ObservableCollection<InventoryItemModel>());

            var known = items.Single(x => x.Barcode == "100001");
            Assert.Equal((true, "Acetone", "Main Site/Chemistry Lab", 2), (known.IsServerContainer, known.CatalogName, known.Location, known.FolderId));
            var draft = items.Single(x => x.Barcode == "999999");
            // The draft's catalog name falls back to the string set by
            // SetLocalizedNotSpecifiedString.
            Assert.Equal((false, "Not specified", 2, false), (draft.IsServerContainer, draft.CatalogName, draft.Quantity, draft.IsThisItemCanBeSynched));
            Assert.Contains("999999", await multiScan.GatherDataAboutAllBarcodesOnDomain());

            // A second scan of a known container counts it again in its stored copy.
            (items, _) = await multiScan.CreateMultipleInventoryItemsAfterScan(new Dictionary<string, int> { ["100001"] = 1 }, InChemistryLab(), items);
            // The first result is passed back in as the current list, and the item's quantity must
            // then equal that of the temp product behind the stored container.
            Assert.Equal(items.Single(x => x.Barcode == "100001").Quantity, Storage.GetTempProductById(Storage.GetTempContainerByBarcode("100001").ProductId).Quantity);
        }

        [Fact]
        public async Task RfidPairing_ReadsTagsFromTheReaderPairsThemAndSendsATag()
        {
            await SyncDownAsync();
            var device = new ReaderDevice("RFD40 1", "00:15:83:3A:0B:12", "RFD40");
            device.RFIDReader.TagField.Add(new TagMemory { Epc = PairedTag });
            device.RFIDReader.TagField.Add(new TagMemory { Epc = NewTag });
            // Clearing the shared list leaves this device as the only one offered, which the
            // Single call when selecting a device relies on.
            Readers.InRange.Clear();
            Readers.InRange.Add(device);
            ZebraReader.Init();
            // Tags are read from the EPC bank, so their names match the Epc values asserted below.
            ApplicationSettings.MemoryDatabank = MemoryDatabank.Epc;
            var rfid = new RfidManager(Client, Storage, null);
            var read = new TaskCompletionSource<List<TagViewModel>>();
            // TrySetResult keeps only the first batch; later TagsRead events are ignored.
            rfid.TagsRead += (s, tags) => read.TrySetResult(tags);
            await rfid.SelectRfidDevice((await rfid.GetListOfAvailableDevices()).ListOfDevices.Single());
            rfid.EnableOrDisableScanner(true);
            device.RFIDReader.Trigger(true);
            // WaitAsync fails the test with a TimeoutException if no batch arrives within five
            // seconds.
            var tags = (await read.Task.WaitAsync(TimeSpan.FromSeconds(5))).Select(x => x.Name).ToList();
            device.RFIDReader.Trigger(false);
            var pairs = new RfidPCPairsManager(Storage, Client, null, null, Wizard, UserData);
            pairs.SetLocalizedNotSpecifiedString("Not specified");

            var items = await pairs.CreateMultipleInventoryItemsAfterRfidScan(tags, InChemistryLab(), new ObservableCollection<InventoryItemModel>());
            Assert.True((await Client.AuthenticateForRfid("demo", "demo", "demo123")).Result);
            await pairs.SendRfidTagToServer(NewTag);

            Assert.Equal(new[] { PairedTag, NewTag }, tags);
            Assert.Equal(new[] { "100001", "200002" }, items.Select(x => x.Barcode).OrderBy(x => x));
            Assert.Equal(NewTag, Storage.GetTempContainerByBarcode("200002").Rfid);
            // The sent tag is the first entry in the store's RfidTags list.
            Assert.Equal(NewTag, (string)Store.Data["RfidTags"][0]["Tag"]);
        }
    }
}
