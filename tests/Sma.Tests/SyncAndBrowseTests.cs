/*
 * Checks that a full sync fills SQLite from the seeded server. It covers the container count, the
 * root folder listing with its ".." entry first, the settings set by the sync, a product found
 * through a container and a quarantine container. It also checks the analytics event, which
 * carries the count as the string "4".
 */
using System.Linq;
using System.Threading.Tasks;
using Obmevan.SMA.Database;
using Obmevan.SMA.Entities.AnalyticsEvents;
using Xunit;

namespace Sma.Tests
{
    public class SyncAndBrowseTests : SmaJobs
    {
        [Fact]
        public async Task LoadAllData_FillsSqliteFromTheServer()
        {
            var (success, containers) = await UserData.LoadAllData();

            Assert.True(success);
            Assert.Equal(4, containers);
            Assert.Equal(new[] { "..", "Chemistry Lab", "Cold Room" }, UserData.GetFolderContent(1).Select(x => x.Name));
            Assert.Equal(1, ApplicationSettings.CurrentFolderId);
            Assert.True(ApplicationSettings.UseUniqueBarcodes);
            Assert.Equal("Acetone", Storage.GetProductById(Storage.GetContainerByBarcode("100002").ProductId).CatalogueName);
            Assert.NotNull(Storage.GetQuarantineContainerByBarcode("200001"));
            Assert.Equal("4", Events.Single(e => e.Item1 == AnalyticsEventsEnum.TimeOfContainersSynchronization).Item2["container_count"]);
        }
    }
}
