using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Quadarix.Mobile.Core;
using Quadarix.Mobile.HttpClient;
using Quadarix.Mobile.ViewModels;
using Xunit;

namespace Quadarix.Tests.Core
{
    /// <summary>
    /// Belongs to the Core collection, which runs without parallelism, so these tests never overlap
    /// HttpHelperTests while the shared static state is in use.
    /// </summary>
    [Collection("Core")]
    public class ApplicationLogicTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with empty Calls and
        /// Posts.
        /// </summary>
        readonly FakeAppLayer _layer = new FakeAppLayer();
        readonly FakeBus _bus = new FakeBus();

        [Fact]
        public void DashboardLoadFromTheControllerPostsItAndSetsTheState()
        {
            var device = new Quadarix.Stubs.Controller.SprinklerController();
            device.Start("127.0.0.21", 8087);
            try
            {
                var logic = new ApplicationLogic(_layer, _bus, null, null, new FakeQueue());
                logic.SetHttpBaseAddress("127.0.0.21:8087", "quadarix-home", true);
                logic.LoadDashboard();
                // 3000 tries of 10 ms give the background dashboard load about 30 seconds to post,
                // far more than the default 500 tries.
                Core.Until(() => _bus.Posts.Length == 1, 3000);
                Assert.Equal("100", _bus.Posts[0].Id);
                // The view model is the first of the post's model arguments.
                var model = (DashboardViewModel)_bus.Posts[0].Data[0];
                Assert.Equal(3, model.ServerCount);
                Assert.Contains(model.SprinklerEvents, e => e.Server == 1 && e.Error == SprinklerHealthError.Rotor);
                Assert.True(logic.IsInitialized());
                // The logic keeps what the load reported: the list of servers and, below, the zone
                // kinds of the current server.
                Assert.Equal(new[] { 0, 1, 2 }, logic.ServersAvailable);
                Assert.Equal(Zone.Valve, logic.CurrentZones[2]);
            }
            finally
            {
                device.Stop();
            }
        }

        [Fact]
        public void ZonePositionErrorShowsItsMessageAndPostsNothing()
        {
            // Core.Logic hands back the FakeClient it placed in the logic, so the test decides
            // what each controller call answers.
            var logic = Core.Logic(_layer, _bus, out var client);
            client.Answers["Save"] = args => new ZonePositionResponse { Status = ZonePositionStatus.FlowError };
            logic.Save();
            Core.Until(() => _layer.Calls.Any(c => c.StartsWith("Error")));
            // GetTranslation returns keys, so the expected line is the title key, the message key
            // and the button key, in ShowErrorDialog's order.
            Assert.Contains("Error error_flow error_solution_flow clear_exit", _layer.Calls);
            // An error status ends the save with the dialog alone and no bus message.
            Assert.Empty(_bus.Posts);
        }

        [Fact]
        public void ReportedDelayIsWaitedOneLongerAndCappedForRecall()
        {
            var logic = Core.Logic(_layer, _bus, out var client);
            // The reported Delay drives the wait dialog: Save's 3 is expected as a wait of 4, one
            // second longer.
            client.Answers["Save"] = args => new ZonePositionResponse { Status = ZonePositionStatus.Ready, Delay = 3 };
            client.Answers["RecallZone"] = args => new ZonePositionResponse { Status = ZonePositionStatus.Ready, Delay = 10 };
            logic.Save();
            Core.Until(() => _layer.Calls.Contains("Wait 4"));
            // RecallZone's Delay of 10 would be 11 by the same rule, but the expected wait is 6,
            // so the recall wait is held at 6.
            logic.RecallZone();
            Core.Until(() => _layer.Calls.Contains("Wait 6"));
            Assert.Empty(_bus.Posts);
        }

        [Fact]
        public void CompletedPositionIsPostedToTheZoneScreen()
        {
            var logic = Core.Logic(_layer, _bus, out var client);
            // Ready with a position is expected on the bus as message 112 carrying this very
            // response object, which Assert.Same checks.
            var saved = new ZonePositionResponse { Status = ZonePositionStatus.Ready, Angle = 90, Distance = 120 };
            client.Answers["Save"] = args => saved;
            logic.Save();
            Core.Until(() => _bus.Posts.Length == 1);
            Assert.Equal("112", _bus.Posts[0].Id);
            Assert.Same(saved, _bus.Posts[0].Data[0]);
        }

        [Fact]
        public void QueuedPositioningRequestsRunToTheirEndBeforeTheQueueMovesOn()
        {
            var logic = Core.Logic(_layer, _bus, out var client);
            Task advance = null;
            // The answer stores the 200 ms delay task it returns, so the test can see afterwards
            // whether the logic waited for it.
            client.Answers["StartAdvancing"] = args => advance = Task.Delay(200);
            client.Answers["GetZoneStatus"] = args => Task.Delay(200).ContinueWith(_ => new ZonePositionResponse { Status = ZonePositionStatus.Ready, Angle = 40 });
            logic.StartAdvancing();
            // FakeQueue runs each request synchronously, so once StartAdvancing returns, the
            // request must have finished, including its wait on the advance task.
            Assert.True(advance.IsCompleted);
            logic.CheckPositioning();
            // There is no polling here: CheckPositioning's request, with its 200 ms status answer,
            // must post message 111 exactly once before the call returns.
            Assert.Equal("111", Assert.Single(_bus.Posts).Id);
        }

        [Fact]
        public async Task FailedRequestsStopWhatRestsOnThem()
        {
            var logic = Core.Logic(_layer, _bus, out var client);
            // A WebException from the controller call must stop ClearErrorAndExit before it posts
            // anything.
            client.Answers["ClearErrorAndExit"] = args => throw new WebException("timed out");
            await logic.ClearErrorAndExit();
            Assert.Empty(_bus.Posts);

            int submitted = 0;
            // When the switch to the zone fails, the dependent SubmitManualChange call is never
            // made, so submitted stays 0.
            client.Answers["ChangeZoneIfNeccesary"] = args => throw new WebException("timed out");
            client.Answers["SubmitManualChange"] = args => { submitted++; return null; };
            await logic.SubmitManualChange(new ManualViewModel { Zone = 1 }, ManualRun.On);
            Assert.Equal(0, submitted);
        }

        [Fact]
        public async Task ServerChangeAndEditKeepTheZoneOnAnEnabledOne()
        {
            var logic = Core.Logic(_layer, _bus, out var client);
            logic.CurrentZone = 2;
            // The answer echoes the requested server and reports zone 0 as None, zone 1 as Valve
            // and zone 2 as Sprinkler.
            client.Answers["ChangeServerIfNeccesary"] = args => new ServerResponse { Server = (int)args[0], ZonesEnabled = new[] { Zone.None, Zone.Valve, Zone.Sprinkler } };
            // Changing to server 1 reports true and is expected to move the zone from 2 to 1;
            // asking again for the server already selected reports false.
            Assert.True(await logic.ChangeServer(1));
            Assert.Equal((1, 1), (logic.CurrentServer, logic.CurrentZone));
            Assert.False(await logic.ChangeServer(1));

            logic.CurrentZone = 2;
            // After the edit, zone 2 is None, so the current zone is expected to move to 1, the
            // only enabled zone.
            client.Answers["EditServer"] = args => new Server { ServerId = 1, Zones = new[] { Zone.None, Zone.Sprinkler, Zone.None } };
            await logic.EditServer(1, 1, "10", new[] { Zone.None, Zone.Sprinkler, Zone.None }, SensorOption.None);
            Assert.Equal(1, logic.CurrentZone);
            // Across both steps the bus is expected to hold two posts, 117 then 108.
            Assert.Equal(new[] { "117", "108" }, _bus.Posts.Select(p => p.Id));

            // With no enabled zone, or no zone list at all, DefaultZone falls back to 0.
            logic.CurrentZones = new[] { Zone.None, Zone.None };
            Assert.Equal(0, logic.DefaultZone());
            logic.CurrentZones = null;
            Assert.Equal(0, logic.DefaultZone());
        }

        [Fact]
        public void ZoneIndicesListSprinklersAndOptionallyValves()
        {
            var logic = Core.Logic(_layer, _bus, out _);
            logic.CurrentZones = new[] { Zone.Sprinkler, Zone.None, Zone.Valve };
            // true keeps only sprinkler zones; false also takes valves, giving 0 and 2 and
            // skipping the None at 1.
            Assert.Equal(new[] { 0 }, logic.GetZoneIndices(true));
            Assert.Equal(new[] { 0, 2 }, logic.GetZoneIndices(false));
        }
    }
}
