/*
 * Runs the libraries' example on a host phone that is already on HomeNet, where Cafe needs the
 * password latte and Library is open, and drives the Wi-Fi picker with text commands. Each test
 * opens the picker, chooses a list item by index, optionally types a password and submits. It then
 * reads the result text the example shows: Success with the network name, FailedUnknown, Cancelled
 * or WifiDisabled.
 */
using System;
using AndroidHost;
using MonoAndroid;
using Xunit;

namespace Quadarix.Tests.Libraries
{
    /// <summary>
    /// L1: the Wi-Fi picker, through the libraries' example on the host, typed as a user would.
    /// </summary>
    [Collection("Host")]
    public class WifiPickerTests : IDisposable
    {
        /// <summary>
        /// The scan order fixes the list indexes used below: 0 is HomeNet, 1 is Cafe and 2 is
        /// Library.
        /// </summary>
        readonly Host _host = new Host(new Phone { Ssid = "HomeNet", Scan = { "HomeNet", "Cafe", "Library" }, Passwords = { ["Cafe"] = "latte" }, Open = { "Library" } });

        public WifiPickerTests()
        {
            _host.Start(typeof(LibrariesExample.ExampleActivity).Assembly);
        }

        public void Dispose() => _host.Dispose();

        /// <summary>
        /// Picks Cafe, which is index 1, submits the given password and returns the host output of
        /// the submit click.
        /// </summary>
        string PickCafe(string password)
        {
            _host.Run("click pick");
            _host.Run("item wifi_picker_list 1");
            _host.Run("text wifi_dialog_password_edit " + password);
            return _host.Run("click wifi_dialog_password_submit");
        }

        [Fact]
        public void PickedNetworkIsJoinedWithItsPassword()
        {
            _host.Run("click pick");
            Assert.Contains("1: Cafe", _host.Run("screen"));
            _host.Run("item wifi_picker_list 1");
            // Submitting with an empty password field only raises a toast, and the same dialog
            // then accepts the typed password.
            Assert.Contains("toast: Please enter a password", _host.Run("click wifi_dialog_password_submit"));

            _host.Run("text wifi_dialog_password_edit latte");
            Assert.Contains("wifi: joined Cafe", _host.Run("click wifi_dialog_password_submit"));
            Assert.Contains("result TextView \"Success: Cafe\"", _host.Run("screen"));
            Assert.Equal("Cafe", _host.Phone.Ssid);
        }

        [Fact]
        public void TheCurrentNetworkClosesThePickerAndAnOpenOneNeedsNoPassword()
        {
            _host.Run("click pick");
            _host.Run("item wifi_picker_list 0");
            _host.Run("text wifi_dialog_password_edit any");
            // Choosing the network the phone is already on dismisses the dialog and reports
            // success, whatever password was typed.
            Assert.Contains("dialog dismissed", _host.Run("click wifi_dialog_password_submit"));
            Assert.Contains("result TextView \"Success: HomeNet\"", _host.Run("screen"));

            _host.Run("click pick");
            _host.Run("item wifi_picker_list 2");
            // Library is open, so submitting joins it without any password being typed.
            Assert.Contains("wifi: joined Library", _host.Run("click wifi_dialog_password_submit"));
            Assert.Contains("result TextView \"Success: Library\"", _host.Run("screen"));
        }

        [Fact]
        public void WrongPasswordFails()
        {
            Assert.Contains("wifi: could not join Cafe", PickCafe("espresso"));
            Assert.Contains("result TextView \"FailedUnknown\"", _host.Run("screen"));
        }

        [Fact]
        public void BackingOutCancels()
        {
            _host.Run("click pick");
            Assert.Contains("dialog dismissed", _host.Run("back"));
            Assert.Contains("result TextView \"Cancelled\"", _host.Run("screen"));
        }

        [Fact]
        public void WifiOffIsReportedUnlessThePickerMaySwitchItOn()
        {
            _host.Run("wifi off");
            // With Wi-Fi off, after this first click the pick shows no dialog and the result is
            // WifiDisabled. After the second click below, picking switches Wi-Fi on and opens the
            // dialog.
            _host.Run("click allow_enable");
            Assert.DoesNotContain("dialog:", _host.Run("click pick"));
            Assert.Contains("result TextView \"WifiDisabled\"", _host.Run("screen"));

            _host.Run("click allow_enable");
            var output = _host.Run("click pick");
            Assert.Contains("wifi: on", output);
            Assert.Contains("dialog: \"Choose a Wi-Fi network\"", output);
            // Joined from no network: the state registering delivers is not the join's end.
            _host.Run("item wifi_picker_list 1");
            _host.Run("text wifi_dialog_password_edit latte");
            _host.Run("click wifi_dialog_password_submit");
            Assert.Contains("result TextView \"Success: Cafe\"", _host.Run("screen"));
        }
    }
}
