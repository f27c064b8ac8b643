/*
 * Tests stocktake, reconciliation and location lookup on synced-down data. The constructor sets
 * the ESSENTIALS_LOCATION variable to the fix -33.87,151.21 before building the StocktakeManager.
 * xUnit builds a new instance per test, so the fix is set again even after the location theory
 * changes it. TakeStockAsync opens a stocktake, scans two barcodes and marks a third missing, and
 * the reconciliation tests send the request generated from that same manager. A
 * DispatchProxy-based client covers the failed-start path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Obmevan.SMA.BL.Managers.Geolocation;
using Obmevan.SMA.BL.Managers.Reconciliation;
using Obmevan.SMA.BL.Managers.Stocktake;
using Obmevan.SMA.Entities.Source.Enums.Reconciliation;
using Obmevan.SMA.Entities.Source.Enums.Stocktake;
using Obmevan.SMA.Entities.Source.Reconciliation;
using Obmevan.SMA.Entities.Source.Stocktake;
using Obmevan.SMA.Services;
using Obmevan.SMA.Services.Enums;
using Obmevan.SMA.Services.Responses;
using Xunit;

namespace Sma.Tests
{
    public class StocktakeTests : SmaJobs
    {
        /// <summary>
        /// Holds the stocktake state that TakeStockAsync builds and GenerateReconciliationRequest
        /// later reads.
        /// </summary>
        readonly StocktakeManager _stocktake;

        public StocktakeTests()
        {
            Environment.SetEnvironmentVariable("ESSENTIALS_LOCATION", "-33.87,151.21");
            _stocktake = new StocktakeManager(Client, Storage, new GeolocationManager());
        }

        /// <summary>Stocktake of the Flammables Cabinet (folder 3): one expected scan, one container of another folder, one marked missing.</summary>
        async Task TakeStockAsync(int folderId = 3)
        {
            await SyncDownAsync();
            // A null result means the stocktake was created; a failure returns a non-null value,
            // as the failing-server test shows.
            Assert.Null(await _stocktake.CreateStocktake(new StocktakeRequest { FolderId = folderId }));
            Assert.True(await _stocktake.ScanBarcodeAsync("100001", true));
            Assert.True(await _stocktake.ScanBarcodeAsync("100003", true));
            _stocktake.MarkMissingContainer("100002", 5002);
        }

        [Fact]
        public async Task Stocktake_MarksExpectedUnexpectedAndMissing()
        {
            await TakeStockAsync();

            Assert.True(await _stocktake.IsFolderInStocktake(3));
            // Marking the same barcode again under another id returns false.
            Assert.False(_stocktake.MarkMissingContainer("100002", 5001));
            // The All filter returns four containers; 100004 stays Pending because it was neither
            // scanned nor marked.
            var statuses = _stocktake.ApplyStatusFilter(StocktakeContainerStatusEnum.All).ToDictionary(x => x.Barcode, x => x.Status);
            Assert.Equal(new Dictionary<string, StocktakeContainerStatusEnum>
            {
                ["100001"] = StocktakeContainerStatusEnum.Expected, ["100002"] = StocktakeContainerStatusEnum.Missing,
                ["100004"] = StocktakeContainerStatusEnum.Pending, ["100003"] = StocktakeContainerStatusEnum.Unexpected
            }, statuses);
            var unexpected = _stocktake.ApplyStatusFilter(StocktakeContainerStatusEnum.Unexpected).Single();
            // The unexpected container keeps folder 2 and takes the latitude of the fix from the
            // environment variable.
            Assert.Equal((2, -33.87), (unexpected.FolderId, unexpected.Coordinate.Latitude));
        }

        [Fact]
        public async Task Stocktake_IsNotStartedWhenTheServerFailsWithoutAMessage()
        {
            // Every IServiceClient call on this proxy is routed to FailingServer.Invoke.
            var stocktake = new StocktakeManager(DispatchProxy.Create<IServiceClient, FailingServer>(), Storage, new GeolocationManager());

            Assert.NotNull(await stocktake.CreateStocktake(new StocktakeRequest { FolderId = 3 }));
            // After the failed load no request is kept in the book, so the stocktake is not
            // started.
            Assert.Null(stocktake.StocktakeBook.StocktakeRequest);
        }

        /// <summary>The server's answer to the containers of a stocktake: a failure that carries no message.</summary>
        public class FailingServer : DispatchProxy
        {
            /// <summary>
            /// Whatever method is called, a completed task carrying InternalServerError and no
            /// message is returned.
            /// </summary>
            protected override object Invoke(MethodInfo targetMethod, object[] args) =>
                Task.FromResult(new GeneralResponse<List<StocktakeServerContainer>> { Status = GeneralResponseStatus.InternalServerError });
        }

        [Fact]
        public async Task Reconciliation_SendsEachItemAndMovesTheUnexpectedContainer()
        {
            await TakeStockAsync();
            var reconciliation = new ReconciliationManager(Client, Storage);
            var synchronized = new List<string>();
            string finished = "not finished";
            reconciliation.ReconciliationItemSynchronized += (s, barcode) => synchronized.Add(barcode);
            reconciliation.Finished += (s, message) => finished = message;

            await reconciliation.StartSynchronization(_stocktake.GenerateReconciliationRequest());

            // A null message means synchronization ended without errors; the initial value shows
            // whether Finished was raised at all.
            Assert.Null(finished);
            // Items are reported in this order: expected, missing, pending, then unexpected.
            Assert.Equal(new[] { "100001", "100002", "100004", "100003" }, synchronized);
            var data = Store.Data;
            // The second product's first container now sits in folder 3, the stocktaken folder.
            Assert.Equal(3L, (long)data["Products"][1]["Containers"][0]["FolderId"]);
            Assert.Equal((long)StocktakeContainerStatusEnum.Missing, (long)data["Stocktake"]["5002"]["Status"]);
            Assert.Equal(-33.87, (double)data["Products"][0]["Containers"][0]["Latitude"]);
        }

        [Fact]
        public async Task Reconciliation_OfAFolderNotInStocktake_RaisesAnErrorPerItem()
        {
            await TakeStockAsync(2);
            var reconciliation = new ReconciliationManager(Client, Storage);
            var errors = new List<ReconciliationItemError>();
            string finished = null;
            reconciliation.ErrorRaised += (s, e) => errors.Add(e);
            reconciliation.Finished += (s, message) => finished = message;

            await reconciliation.StartSynchronization(_stocktake.GenerateReconciliationRequest());

            // Each item of the folder-2 request fails with UnknownError, and Finished carries a
            // summary message instead of null.
            Assert.Equal("Synchronization errors detected", finished);
            Assert.Equal(new[] { "100003", "200001", "100001" }, errors.Select(e => e.Barcode));
            Assert.All(errors, e => Assert.Equal(ReconciliationItemErrorEnum.UnknownError, e.Error));
        }

        [Theory]
        [InlineData("51.5,-0.12", false)]
        [InlineData(null, true)]
        public async Task GetCurrentLocation_GivesTheLastFixOrAnError(string fix, bool isError)
        {
            // A null value deletes the variable, so the lookup has no fix and reports an error
            // with a null Coordinate.
            Environment.SetEnvironmentVariable("ESSENTIALS_LOCATION", fix);

            var response = await new GeolocationManager().GetCurrentLocation();

            Assert.Equal(isError, response.IsError);
            Assert.Equal(isError ? null : "51.5,-0.12", response.Coordinate == null ? null : $"{response.Coordinate.Latitude},{response.Coordinate.Longitude}");
        }
    }
}
