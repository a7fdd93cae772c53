/*
 * Checks the Servers screen against the controller's server list: rows and the current-server
 * highlight, adding and editing through the server dialog with its checks, and removing. It also
 * covers the server and zone menus on the Manual and Schedule screens, including taps made before
 * the list loads and the case of a single server. OpenServers waits for a chosen row as the sign
 * that the list has loaded.
 */
using Xunit;

namespace Quadarix.Tests.App
{
    /// <summary>
    /// J7-J11: the Servers screen (list, add, edit, remove) and the menu that changes the controller
    /// or zone on the Manual and Schedule screens, typed at the host against the controller stand-in.
    /// </summary>
    public class ServersTests : ConnectedAppTest
    {
        /// <summary>
        /// By default this waits for the third of the three seeded servers; tests that shrink the
        /// list pass a row that still exists.
        /// </summary>
        void OpenServers(string lastRow = "2: Server 3")
        {
            Host.Run("menu home");
            Host.Run("item drawer 1");
            Assert.True(Host.WaitFor(lastRow, 30));
        }

        [Fact]
        public void ServersAreListedWithTheCurrentOneMarked()
        {
            OpenServers();
            var screen = Host.Run("screen");
            // A row shows the name, flow meter, address and sensor, the zone numbers 1 to 8, then
            // one letter per zone. Only the current server's row ends with the selected
            // background.
            Assert.Contains("0: Server 1 | Flow meter: 1 | Address: 11 | Sensor: 8 valves | 1 | 2 | 3 | 4 | 5 | 6 | 7 | 8 | S | S | V", screen);
            Assert.Contains(screen.Split('\n'), row => row.Contains("0: Server 1") && row.EndsWith("(background text_selected_background)"));
            Assert.Contains("1: Server 2 | Flow meter: 0 | Address: 12 | Sensor: 2 sensors | 1 | 2 | 3 | 4 | 5 | 6 | 7 | 8 | V | S |   |", screen);
            // Everything from Server 2's row onward must carry no background, so only the first
            // row is highlighted.
            Assert.DoesNotContain("background", screen.Substring(screen.IndexOf("1: Server 2")));
        }

        [Fact]
        public void AServerWithFewerThanEightZonesIsListedAndEdited()
        {
            // With a four-character Zones string, '1' shows as S, and zones past the end of the
            // string show nothing and edit as None.
            State.Servers[2].Zones = "1000";
            OpenServers();
            Assert.Contains("2: Server 3 | Flow meter: 0 | Address: 13 | Sensor: None | 1 | 2 | 3 | 4 | 5 | 6 | 7 | 8 | S |", Host.Run("screen"));
            var dialog = Host.Run("item lstServerList 2");
            Assert.Contains("spnOption1 Spinner = Sprinkler", dialog);
            Assert.Contains("spnOption8 Spinner = None", dialog);
        }

        [Fact]
        public void AServerIsAddedOnlyWithAnAddress()
        {
            OpenServers();
            // The add dialog starts with flow meter 1 checked. Saving without an address shows a
            // toast and adds nothing, so the count stays at 3.
            Assert.Contains("radFlowMeter1 RadioButton \"Flow meter 1\" [x]", Host.Run("menu mnuAdd"));
            Assert.Contains("toast: Please enter an address.", Host.Run("click btnSaveServer"));
            Assert.Equal(3, State.Servers.Count);

            Host.Run("text txtAddress 14");
            Host.Run("select spnSensorOption 1");
            Host.Run("select spnOption1 2");
            Host.Run("click btnSaveServer");
            Assert.True(Host.WaitFor("3: Server 4 | Flow meter: 1 | Address: 14 | Sensor: 2 sensors | 1 | 2 | 3 | 4 | 5 | 6 | 7 | 8 | V |", 30));
            // Zones holds one digit per zone: spinner option 2 shows as V and is stored as '2',
            // and untouched zones are '0'. Sensor option 1 is "2 sensors", and flow meter 1 comes
            // from the default radio.
            Assert.Equal(("14", "20000000", 1), (State.Servers[3].Address, State.Servers[3].Zones, State.Servers[3].Flow));
        }

        [Fact]
        public void AServerIsEditedFromItsRow()
        {
            OpenServers();
            var dialog = Host.Run("item lstServerList 1");
            Assert.Contains("txtAddress EditText \"12\"", dialog);
            Assert.Contains("spnOption1 Spinner = Valve", dialog);
            // Server 2 has flow meter 0, so no radio is checked and saving is refused until one is
            // chosen.
            Assert.Contains("toast: Please choose a flow meter.", Host.Run("click btnSaveServer"));

            Host.Run("click radFlowMeter2");
            Host.Run("text txtAddress 22");
            Host.Run("select spnOption3 1");
            Host.Run("click btnSaveServer");
            Assert.True(Host.WaitFor("1: Server 2 | Flow meter: 2 | Address: 22 | Sensor: 2 sensors | 1 | 2 | 3 | 4 | 5 | 6 | 7 | 8 | V | S | S |", 30));
            // Zone 1 stays '2' (V), zone 2 stays '1' (S) and option 1 makes zone 3 '1' (S), giving
            // "21100000".
            Assert.Equal(("22", "21100000", 2), (State.Servers[1].Address, State.Servers[1].Zones, State.Servers[1].Flow));
        }

        [Fact]
        public void TheCurrentServerIsRemoved()
        {
            OpenServers();
            // The remove list shows index and name, and item 0 is the current server. Names follow
            // position, so the address-12 server becomes "Server 1" in row 0.
            Assert.Contains("items: 0 1 | 1 2 | 2 3", Host.Run("menu mnuRemove"));
            Host.Run("dialog item 0");
            Assert.True(Host.WaitFor("0: Server 1 | Flow meter: 0 | Address: 12", 30));
            Assert.DoesNotContain("2: Server 3", Host.Run("screen"));
            Assert.Equal(new[] { "12", "13" }, State.Servers.ConvertAll(x => x.Address));
        }

        [Fact]
        public void TheMenuBeforeTheListHasLoadedDoesNotCrash()
        {
            // The controller answers only once the menu has been used.
            lock (State)
            {
                Host.Run("menu home");
                Host.Run("item drawer 1");
                Host.Run("back");
                Host.Run("menu mnuRemove");
                Host.Run("menu mnuAdd");
                Host.Run("text txtAddress 14");
                Host.Run("click btnSaveServer");
            }
            // The add still goes through once the lock is released, without a crash, giving four
            // servers.
            Assert.True(Host.WaitFor("3: Server 4 | Flow meter: 1 | Address: 14", 30));
            Assert.DoesNotContain("crash:", Host.Output);
            Assert.Equal(4, State.Servers.Count);
        }

        [Fact]
        public void TheMenuChangesTheControllerAndTheZone()
        {
            // The server list, then the zone list (valves too on Manual); the screen reloads for the zone.
            void ChooseServerAndZone(int server, string zones, int zone)
            {
                // Picks a server, checks the zone list offered for it, then picks a zone and waits
                // for the screen to show it. The controller must hold the same server and zone.
                Host.Run("dialog item " + server);
                Assert.True(Host.WaitFor("dialog: \"Select zone\"", 30));
                Assert.Contains(zones, Host.Run("screen"));
                Host.Run("dialog item " + zone);
                Assert.True(Host.WaitFor($"currentZone TextView \"Run zone {zone + 1}\"", 30));
                Assert.Equal((server, zone), (State.Server, State.Zone));
            }

            Host.Run("menu home");
            Assert.Contains("dialog: \"Select a server to continue\"", Host.Run("item drawer 4"));
            // Server index 1 has two zones; the newline after "1 2" rules out a third item.
            ChooseServerAndZone(1, "items: 0 1 | 1 2\n", 1);
            Assert.Contains("dialog: \"Select server\"", Host.Run("menu menu_server_id"));
            ChooseServerAndZone(0, "items: 0 1 | 1 2 | 2 3", 2);

            Host.Run("menu home");
            Host.Run("item drawer 3");
            Host.Run("dialog item 0");
            Assert.True(Host.WaitFor("0: 1 | S | 4 | 0.25 | 00:15", 30));
            // On Schedule the zone menu for server 0 lists two zones, while Manual listed three.
            Assert.Contains("items: 0 1 | 1 2\n", Host.Run("menu menu_zone"));
            Host.Run("dialog item 0");
            Assert.True(Host.WaitFor("progress: Loading schedule", 30));
            Host.Run("wait 0");
            Assert.True(Host.WaitFor("progress dismissed", 30));
            Assert.Equal((0, 0), (State.Server, State.Zone));

            // With one server left, drawer row 4 skips the server choice and asks only for a zone,
            // and the server menu shows a toast instead of a list.
            State.Servers.RemoveRange(1, 2);
            OpenServers("0: Server 1 | Flow meter: 1");
            Host.Run("menu home");
            Assert.Contains("dialog: \"Select a zone to continue\"", Host.Run("item drawer 4"));
            Host.Run("dialog item 0");
            Assert.True(Host.WaitFor("Run zone 1", 30));
            Assert.Contains("toast: There is only one server.", Host.Run("menu menu_server_id"));
        }
    }
}
