/*
 * Drives a controller through the HTTP client and checks both its responses and the controller
 * state exposed as State. ZoneProgrammingTests walks one programming session of zone 0: enter
 * positioning, rotate, save a new point, go to and delete a stored one, then exit.
 * ZoneMaintenanceTests erases and recalls zone 0, clears an error on server 1, and switches the
 * network between a named network and access point mode. Both classes expect zone 0 to start with
 * three points, at angles 30, 120 and 200.
 */
using System.Linq;
using System.Threading.Tasks;
using Quadarix.Mobile.HttpClient;
using Quadarix.Mobile.ViewModels;
using Quadarix.Stubs.Controller;
using Xunit;

namespace Quadarix.Tests.HttpClient
{
    public class ZoneProgrammingTests : ControllerTest
    {
        public ZoneProgrammingTests() : base("127.0.0.13") { }

        [Fact]
        public async Task ProgramAZoneSavingGoingToAndDeletingPoints()
        {
            ZonePositionResponse response = await Client.StartPositioning(0);
            Assert.Equal(ZonePositionStatus.ProgrammingMode, response.Status);
            Assert.Equal(3, (await Client.LoadZone(0, 0)).PositionCount);

            await Client.StartAdvancing(0);
            // The angle reached depends on one second of rotation, so the stopped angle is only
            // checked to lie between 5 and 30.
            await Task.Delay(1000);
            response = await Client.StopRotating(0);
            Assert.InRange(response.Angle, 5, 30);
            await Client.SetPointDistance(0, 264);
            response = await Client.Save(0);
            Assert.Equal(264, response.Distance);
            // The saved point goes after the three stored ones, in that order, and carries the
            // distance set just before Save.
            Assert.Equal(new[] { (30, 240), (120, 300), (200, 180), (response.Angle, 264) }, State.CurrentZone.Points.Select(x => (x.Angle, x.Distance)));

            response = await Client.GoToPosition(2, 120);
            Assert.Equal((120, 300), (response.Angle, response.Distance));
            await Client.DeletePoint(0, new ZonePoint(120, 300));
            Assert.DoesNotContain(State.CurrentZone.Points, x => x.Angle == 120);

            response = await Client.ExitProgramming(0);
            Assert.Equal((ZonePositionStatus.Ready, 0), (response.Status, response.Delay));
        }
    }

    public class ZoneMaintenanceTests : ControllerTest
    {
        public ZoneMaintenanceTests() : base("127.0.0.14") { }

        [Fact]
        public async Task EraseThenRecallBringsBackTheStoredPoints()
        {
            await Client.EraseZone(0);
            Assert.Empty(State.CurrentZone.Points);

            ZonePositionResponse response = await Client.RecallZone(0);

            Assert.Equal(0, response.Delay);
            Assert.Equal(new[] { 30, 120, 200 }, State.CurrentZone.Points.Select(x => x.Angle));
        }

        [Fact]
        public async Task ClearZoneErrorOnAnotherServerRestoresSelection()
        {
            await Client.ClearZoneError(1, 0, 0, 1);

            Assert.Equal(SprinklerHealthError.None, State.Servers[1].ZoneData[0].Error);
            Assert.Equal((0, 1), (State.Server, State.Zone));
        }

        [Fact]
        public async Task RolloverToPrivateNetworkAndBack()
        {
            // The password contains a colon and must reach State unchanged, with access point mode
            // turned off.
            Assert.True(await Client.RolloverToPrivateNetwork(0, "HomeNet", "se:cret"));
            Assert.Equal(("HomeNet", "se:cret", false), (State.Ssid, State.Password, State.AccessPointMode));

            await Client.RolloverToAccessPointMode(0);
            Assert.True(State.AccessPointMode);
        }
    }
}
