/*
 * Drives the app through the host from choosing a customer to the main screen: finding the
 * controller over NSD, the no-controller and Quadarix-network prompts, the drawer, the dashboard
 * figures and clearing a health error. Each test gets a phone on HomeNet with one NSD entry, plus
 * a SprinklerController listening on that entry's host. Commands typed with _host.Run return their
 * output, and WaitFor reports whether a text showed up in time. Assertions check both what the
 * screen shows and what the app or the controller holds afterwards.
 */
using System.Diagnostics;
using MonoAndroid;
using Quadarix.Mobile.AndroidApp;
using Quadarix.Mobile.ViewModels;
using Quadarix.Stubs.Controller;
using Xunit;

namespace Quadarix.Tests.App
{
    /// <summary>
    /// J3 to J6: a customer selected, the controller stand-in found over NSD (port 80, as the app
    /// builds its address), the main screen and its dashboard.
    /// </summary>
    [Collection("Host")]
    public class MainScreenTests : HostTest
    {
        /// <summary>
        /// The controller the app talks to in these tests; its State is read back to check what the
        /// app changed, as in the health-error test.
        /// </summary>
        readonly SprinklerController _device = new SprinklerController();

        /// <summary>
        /// The controller is started on the same host the NSD entry advertises and on port 80, so
        /// the address the app builds from the NSD result reaches it.
        /// </summary>
        public MainScreenTests() : base(new Phone { Ssid = "HomeNet", Nsd = { new NsdService { Name = "Quadarix-1", Host = "127.0.6.30" } } })
        {
            _device.Start("127.0.6.30", 80);
        }

        public override void Dispose()
        {
            // Stops the controller started in the constructor, then lets the base class tear down
            // the host and phone.
            _device.Stop();
            base.Dispose();
        }


        /// <summary>
        /// The dashboard counts as loaded once its first health row appears; that row belongs to
        /// server index 1, zone index 0, which the long-press test clears.
        /// </summary>
        void OpenDashboard()
        {
            Select();
            Assert.True(_host.WaitFor("0: 2 | 1 | Rotor | 2", 15));
        }

        [Fact]
        public void SelectFindsTheControllerOverNsdAndOpensTheDashboard()
        {
            // Select returns the output of choosing the customer, so the search progress must show
            // before MainActivity starts. CustomerActivity finishing means it does not stay
            // beneath the main screen.
            Assert.Contains("progress: Searching for QuadaRix Device", Select());
            Assert.True(_host.WaitFor("activity started: MainActivity"));
            Assert.True(_host.WaitFor("Gallons used", 15));
            Assert.Contains("activity: MainActivity \"Dashboard\"", _host.Run("screen"));
            Assert.Contains("activity finished: CustomerActivity", _host.Output);
        }

        [Fact]
        public void TwoControllersOnTheNetworkOpenTheMainScreenOnce()
        {
            // Both NSD entries resolve to the one controller. The extra wait gives a late second
            // resolution time to start another MainActivity, which the Single check would then
            // catch.
            _host.Phone.Nsd.Add(new NsdService { Name = "Quadarix-2", Host = "127.0.6.30" });
            Select();
            Assert.True(_host.WaitFor("Gallons used", 15));
            _host.Run("wait 1");
            Assert.Single(_host.Output.Split('\n'), line => line == "activity started: MainActivity");
        }

        [Fact]
        public void NoControllerFoundPromptsAfterFiveSecondsToOpenWifiSettings()
        {
            // With no NSD entries, the prompt must come 5 to 8 seconds after Select; the upper
            // bound leaves slack for the host.
            _host.Phone.Nsd.Clear();
            var watch = Stopwatch.StartNew();
            Select();
            Assert.True(_host.WaitFor("dialog: \"Controller not found\""));
            Assert.InRange(watch.Elapsed.TotalSeconds, 5, 8);
            Assert.Contains("intent: android.settings.WIFI_SETTINGS", _host.Run("dialog positive"));
            Assert.DoesNotContain("MainActivity", _host.Output);
        }

        [Fact]
        public void OnAQuadarixNetworkTheFirstVisitStoresItAndAnotherOnePrompts()
        {
            // No network connection: the direct host is never asked.
            _host.Phone.Connected = false;
            // Joining a network named like the controller makes Select open MainActivity without
            // an NSD search. The first visit stores that network on the customer row, a later
            // visit on the same network opens again, and a visit from Quadarix-2 brings a prompt
            // instead.
            _host.Run("wifi Quadarix-1");
            Assert.Contains("activity started: MainActivity", Select());
            Assert.True(_host.WaitFor("dialog: \"Not connected\""));
            _host.Run("dialog positive");
            _host.Run("back");
            Assert.Contains("0: 1 Main St - Quadarix-1", _host.Run("screen"));

            _host.Run("item lstView 0");
            Assert.Contains("activity started: MainActivity", _host.Run("click btnSelect"));
            _host.Run("dialog positive");
            _host.Run("back");
            _host.Run("wifi Quadarix-2");
            _host.Run("item lstView 0");
            Assert.Contains("dialog: \"Different controller network\"", _host.Run("click btnSelect"));
        }

        [Fact]
        public void DrawerOpensEachScreenUnderItsTitleAndBackReturnsToTheCustomers()
        {
            OpenDashboard();
            // Home toggles the drawer: the first press shows it and the second hides it.
            _host.Run("menu home");
            Assert.Contains("drawer ListView", _host.Run("screen"));
            _host.Run("menu home");
            Assert.DoesNotContain("drawer ListView", _host.Run("screen"));

            // Each tuple holds a drawer row, the title expected afterwards and a text that marks
            // the screen loaded. Rows 2 to 4 need a server, so their dialog is dismissed with
            // negative and the title must still change. Dashboard comes last so the loop ends
            // where it began.
            foreach (var (row, title, shown) in new[] { (1, "Servers", "0: Server 1"), (2, "Zones", "Select a server"), (3, "Schedule", "Select a server"),
                (4, "Manual", "Select a server"), (5, "Settings", "0: App information"), (0, "Dashboard", "Rotor") })
            {
                _host.Run("menu home");
                _host.Run("item drawer " + row);
                Assert.True(_host.WaitFor(shown, 15));
                if (shown == "Select a server")
                    _host.Run("dialog negative");
                Assert.Contains($"activity: MainActivity \"{title}\"", _host.Run("screen"));
            }

            // Home on a settings page goes back to the settings list, not to the drawer.
            _host.Run("menu home");
            // Settings row 3 opens a page from which home returns to the list. Back from the list
            // then leaves MainActivity and starts CustomerActivity again.
            _host.Run("item drawer 5");
            _host.Run("item list 3");
            _host.Run("menu home");
            var screen = _host.Run("screen");
            Assert.Contains("0: App information", screen);
            Assert.DoesNotContain("drawer ListView", screen);
            Assert.Contains("activity started: CustomerActivity", _host.Run("back"));
        }

        [Fact]
        public void DashboardShowsTheControllersFiguresAndEveryServersErrorsAndSetsTheState()
        {
            OpenDashboard();
            var screen = _host.Run("screen");
            Assert.Contains("InfoBox TextView \"Next watering day: 2025-06-01\"", screen);
            Assert.Contains("title TextView \"Gallons used in the last 7 days: 120\"", screen);
            Assert.Contains("title TextView \"Run time: 00:45\"", screen);
            // Reads the app's own state through AppData.Instance: all three servers are available
            // and the third zone of the current server is a valve.
            var logic = AppData.Instance.AppLogic;
            Assert.True(logic.IsInitialized());
            Assert.Equal(new[] { 0, 1, 2 }, logic.ServersAvailable);
            Assert.Equal(Zone.Valve, logic.CurrentZones[2]);

            // J21: the phone leaving Wi-Fi on the main screen brings the not-connected prompt.
            Assert.Contains("dialog: \"Not connected\"", _host.Run("wifi off"));
        }

        [Fact]
        public void LongPressOnAHealthRowClearsTheErrorOnTheController()
        {
            OpenDashboard();
            // The first health row is server index 1, zone index 0. Once the progress closes, its
            // Rotor text is gone and the controller's State holds no error for that zone.
            Assert.Contains("progress: Clearing zone error", _host.Run("longitem ListSprinklerHealth 0"));
            Assert.True(_host.WaitFor("progress dismissed", 15));
            Assert.DoesNotContain("Rotor", _host.Run("screen"));
            Assert.Equal(SprinklerHealthError.None, _device.State.Servers[1].ZoneData[0].Error);
        }
    }
}
