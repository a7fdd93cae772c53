/*
 * Runs the rollover wizard from Settings. In home-network mode it sends a network name and
 * password to the controller, then looks for it over NSD once the phone has moved to that network;
 * in direct mode it puts the controller back on its own access point. It also checks, through
 * reflection on the host and the app, that leaving the wizard's steps with back drops the
 * receivers those steps registered, and that direct mode resets the app's HTTP base address and
 * rollover flag.
 */
using System.Reflection;
using Quadarix.Mobile.AndroidApp;
using Quadarix.Mobile.Core;
using Xunit;

namespace Quadarix.Tests.App
{
    /// <summary>
    /// J23 and J24: the rollover wizard moves the controller to a home network and back to its own
    /// access point.
    /// </summary>
    public class RolloverTests : ConnectedAppTest
    {
        /// <summary>
        /// Drawer row 5 opens Settings, and row 5 of that list opens the rollover wizard.
        /// </summary>
        void OpenRollover()
        {
            Host.Run("menu home");
            Host.Run("item drawer 5");
            Host.Run("item list 5");
        }

        /// <summary>On the controller's network, asks it to join HomeNet.</summary>
        void SignInToHomeNet()
        {
            // The controller button works only on a Quadarix network, so the phone joins
            // Quadarix-1 first; the join prompt marks the sign-in as accepted.
            Host.Run("wifi Quadarix-1");
            Host.Run("click rolloverControllerButton");
            Host.Run("text rolloverNetworkSsidEdit HomeNet");
            Host.Run("text rolloverNetworkPasswordEdit hunter2");
            Host.Run("click rolloverNetworkSignInButton");
            Assert.True(Host.WaitFor("Join the network you chose"));
        }

        [Fact]
        public void HomeNetworkRolloverFindsTheControllerThereOrRestarts()
        {
            Host.Phone.Scan.AddRange(new[] { "HomeNet", "Quadarix-1" });
            OpenRollover();
            // Before joining Quadarix-1 the button only shows a toast.
            Assert.Contains("toast: Must be connected to an Quadarix network", Host.Run("click rolloverControllerButton"));
            Host.Run("wifi Quadarix-1");
            Host.Run("click rolloverControllerButton");
            // Item 0 of the SSID field is HomeNet, the first scan result. An empty password is
            // refused before anything is posted.
            Host.Run("item rolloverNetworkSsidEdit 0");
            Assert.Contains("toast: Please enter the network password.", Host.Run("click rolloverNetworkSignInButton"));
            Host.Run("text rolloverNetworkPasswordEdit hunter2");
            Host.Run("click rolloverNetworkSignInButton");
            Assert.True(Host.WaitFor("Join the network you chose"));
            // After sign-in the controller holds the chosen network and password and has left
            // access point mode.
            Assert.Equal(("HomeNet", "hunter2", false), (State.Ssid, State.Password, State.AccessPointMode));

            var services = Host.Phone.Nsd.ToArray();
            // The NSD entries are kept and cleared so the search on HomeNet fails, and the button
            // goes back to the wizard's first step. With the entries restored, the repeated flow
            // finds the controller and the button finishes RolloverActivity.
            Host.Phone.Nsd.Clear();
            Host.Run("wifi HomeNet");
            Assert.True(Host.WaitFor("The controller was not found on this network.", 10));
            Host.Run("click button");
            Assert.Contains("rolloverControllerButton", Host.Run("screen"));

            Host.Phone.Nsd.AddRange(services);
            SignInToHomeNet();
            Host.Run("wifi HomeNet");
            Assert.True(Host.WaitFor("The controller was found on this network."));
            Assert.Contains("activity finished: RolloverActivity", Host.Run("click button"));
        }

        [Fact]
        public void StepsLeftWithBackStopListeningToTheNetwork()
        {
            // The receivers the phone holds for the app, as the host counts them.
            var receivers = (System.Collections.ICollection)typeof(MonoAndroid.Phone).Assembly.GetType("MonoAndroid.Device")
                .GetField("Receivers", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Host.Phone.Scan.AddRange(new[] { "HomeNet", "Quadarix-1" });
            OpenRollover();
            // The count is taken after the wizard opens. After the sign-in step, one back and a
            // Wi-Fi change that must not crash, the second back must bring the count back to that
            // value.
            int registered = receivers.Count;
            SignInToHomeNet();

            Host.Run("back");
            Assert.Contains("0: HomeNet", Host.Run("screen"));
            Assert.DoesNotContain("crash:", Host.Run("wifi HomeNet"));
            Host.Run("back");
            Assert.Equal(registered, receivers.Count);
        }

        [Fact]
        public void DirectModePutsTheControllerBackOnItsAccessPoint()
        {
            // The controller starts outside access point mode; the direct sign-in must switch it
            // back, after which its button turns into a Wi-Fi settings link.
            State.AccessPointMode = false;
            OpenRollover();
            Host.Run("click rolloverStoreButton");
            Host.Run("click rolloverDirectConnectSignInButton");
            Assert.True(Host.WaitFor("rolloverDirectConnectSignInButton Button \"Wi-Fi settings\""));
            Assert.True(State.AccessPointMode);

            var logic = AppData.Instance.AppLogic;
            // Private members are read by reflection: the HTTP client's base address must be the
            // fixed controller address again, and the app must no longer be in rollover mode.
            var client = typeof(ApplicationLogic).GetField("_httpClient", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(logic);
            Assert.Equal("http://sprinkler.example/", client.GetType().GetProperty("_baseAddress", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client));
            Assert.False(logic.IsInRolloverMode);
        }
    }
}
