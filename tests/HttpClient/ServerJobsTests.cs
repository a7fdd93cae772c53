using System.Linq;
using System.Threading.Tasks;
using Quadarix.Mobile.HttpClient;
using Quadarix.Mobile.ViewModels;
using Xunit;

namespace Quadarix.Tests.HttpClient
{
    public class ServerJobsTests : ControllerTest
    {
        public ServerJobsTests() : base("127.0.0.11") { }

        [Fact]
        public async Task DashboardGathersEventsOfEveryServerAndRestoresSelection()
        {
            // Asked for all servers, the load gathers their health and watering and leaves the
            // device on server 0 and zone 1.
            DashboardViewModel model = await Client.LoadDashboard(true, 0, new int[0], 0, "loading");

            SprinklerHealthEvent healthEvent = Assert.Single(model.SprinklerEvents);
            Assert.Equal((1, 0, SprinklerHealthError.Rotor), (healthEvent.Server, healthEvent.ZoneNumber, healthEvent.Error));
            // Gallons per server, in server order: 120, 80 and 35.
            Assert.Equal(new[] { 120, 80, 35 }, model.ServerWateringInfos.Select(x => x.GallonsUsed));
            Assert.Equal((0, 1), (State.Server, State.Zone));
            // The firmware revision comes back without awaiting a further request.
            Assert.Equal("E2.1", Client.GetFirmwareInformation().Rev);
        }

        [Fact]
        public async Task DashboardOfGivenServersLeavesProgrammingWithoutAProgress()
        {
            // The device starts in programming mode, which the load is expected to leave.
            State.Status = ZonePositionStatus.ProgrammingMode;

            DashboardViewModel model = await Client.LoadDashboard(false, 1, new[] { 0, 2 }, 1, "loading");

            // With current server 1 and the list 0 and 2, server 1's 80 comes first, then 120 and
            // 35; the device ends on server 1, zone 1, Ready.
            Assert.Equal(new[] { 80, 120, 35 }, model.ServerWateringInfos.Select(x => x.GallonsUsed));
            Assert.Equal((1, 1, ZonePositionStatus.Ready), (State.Server, State.Zone, State.CurrentStatus));
        }

        [Fact]
        public async Task LoadServersReadsEachServerWithItsSensorOption()
        {
            // Each server is read with its sensor option; afterwards the device is on the server
            // passed in, 2.
            ServersViewModel model = await Client.LoadServers(2);

            Assert.Equal(new[] { "11", "12", "13" }, model.Servers.Select(x => x.Address));
            Assert.Equal(SensorOption.TwoSensor, model.Servers[1].SensorOption);
            Assert.Equal(2, State.Server);
        }

        [Fact]
        public async Task AddServerWritesTheNewServer()
        {
            // The new server gets id 3 after the seeded 0 to 2; the device stores the zones as the
            // digit string, and the flow 2 that was passed in.
            Server server = await Client.AddServer(0, 2, "14", Zones, SensorOption.ThreeSensor);

            Assert.Equal((3, "14", false), (server.ServerId, server.Address, server.IsError));
            Assert.Equal(("14", "11200000", 2, SensorOption.ThreeSensor), (State.Servers[3].Address, State.Servers[3].Zones, State.Servers[3].Flow, State.Servers[3].Sensors));
        }

        [Fact]
        public async Task EditServerChangesThatServer()
        {
            // The address, flow and sensors of server 1 are replaced.
            Server server = await Client.EditServer(0, 1, 5, "22", Zones, SensorOption.EightValve);

            Assert.Equal((1, "22", 5), (server.ServerId, server.Address, server.Flow));
            Assert.Equal(("22", "11200000", SensorOption.EightValve), (State.Servers[1].Address, State.Servers[1].Zones, State.Servers[1].Sensors));
        }

        [Fact]
        public async Task DeleteServerLeavesTheNextOneSelected()
        {
            // Removing server 1 leaves 11 and 13, and the server read afterwards is 13.
            await Client.DeleteServer(1);

            Assert.Equal(new[] { "11", "13" }, State.Servers.Select(x => x.Address));
            Assert.Equal("13", (await Client.ReadServer()).Address);
        }

        [Fact]
        public async Task RefusedRequestsReachTheCallerAsErrors()
        {
            // The device refuses server 5 and zone 8, and the refusal reaches the caller as
            // InvalidSetParameterException.
            await Assert.ThrowsAsync<InvalidSetParameterException>(() => Client.ChangeServerIfNeccesary(5));
            await Assert.ThrowsAsync<InvalidSetParameterException>(() => Client.ChangeZoneIfNeccesary(8));

            // Without the closing slash the pages are asked for as e.g. "v1dashboard.html".
            var client = new QuadarixHttpClient(null, "http://127.0.0.11:8087/v1");
            // With this base address a read throws UnknownTokenResponse, while EditServer returns
            // a server flagged IsError instead of throwing.
            await Assert.ThrowsAsync<UnknownTokenResponse>(() => client.GetFirmwareVersion());
            Server server = await client.EditServer(0, 1, 5, "22", Zones, SensorOption.EightValve);
            Assert.True(server.IsError);
        }
    }
}
