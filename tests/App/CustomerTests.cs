/*
 * Runs the app on the host through HostTest, on a phone joined to an SSID with no controller
 * started, and drives it by text commands whose printed output the assertions search. Each test
 * gets a fresh data folder from HostTest, so the customer list starts empty. The customer tests
 * check the input checks on Done, editing through a selected row, and deletion from a long press.
 * The last test reaches the settings screen with the phone disconnected.
 */
using System.IO;
using System.Linq;
using MonoAndroid;
using Quadarix.Mobile.AndroidApp;
using Quadarix.Mobile.Core.Data;
using Xunit;

namespace Quadarix.Tests.App
{
    /// <summary>
    /// J1 and J2: the app started on the host, the customer screen typed at as a user would; and
    /// J22's settings before any controller read.
    /// </summary>
    [Collection("Host")]
    public class CustomerTests : HostTest
    {
        public CustomerTests() : base(new Phone { Ssid = "HomeNet" })
        {
        }

        [Fact]
        public void StartShowsTheCustomerScreenAndSignInLeadsBackToIt()
        {
            Assert.Contains("activity started: CustomerActivity", _host.Output);
            Assert.Contains("lblNoCustomers TextView", _host.Run("screen"));

            _host.Run("start LoginActivity");
            var output = _host.Run("click installerLoginButton");
            Assert.Contains("activity started: CustomerActivity", output);
            Assert.Contains("activity finished: LoginActivity", output);
        }

        [Fact]
        public void CustomersAreAddedEditedAndDeleted()
        {
            _host.Run("click btnAdd");
            _host.Run("text txtAddress 1 Main St");
            // The address is filled and the name left empty, so the name check is the one that
            // fails; the next steps give a name with an empty address to reach the address check.
            Assert.Contains("toast: Please enter a name.", _host.Run("click btnDone"));
            _host.Run("text txtName Alice");
            _host.Run("text txtAddress ");
            Assert.Contains("toast: Please enter an address.", _host.Run("click btnDone"));
            _host.Run("text txtAddress 1 Main St");
            _host.Run("click btnDone");
            Assert.Contains("0: 1 Main St", _host.Run("screen"));
            // Saving a customer is expected to create the customer database under the test's own
            // data folder.
            Assert.True(File.Exists(Path.Combine(_dataFolder, "files", "CustomersV1.db3")));

            _host.Run("item lstView 0");
            Assert.Contains("btnAdd Button \"Edit\"", _host.Run("screen"));
            _host.Run("click btnAdd");
            _host.Run("text txtAddress 2 Oak Ave");
            _host.Run("click btnDone");
            Assert.Contains("0: 2 Oak Ave", _host.Run("screen"));

            // Tapping the selected row a second time is expected to clear the selection, which
            // turns the Edit button back into Add.
            _host.Run("item lstView 0");
            _host.Run("item lstView 0");
            Assert.Contains("btnAdd Button \"Add\"", _host.Run("screen"));

            Assert.Contains("dialog: \"Delete customer?\"", _host.Run("longitem lstView 0"));
            _host.Run("dialog positive");
            Assert.Contains("lblNoCustomers TextView", _host.Run("screen"));
            Assert.Contains("activity finished: CustomerActivity", _host.Run("back"));
        }

        [Fact]
        public void LongPressDeletesTheCustomerOfThatRowWhenAnotherHasNoAddress()
        {
            // Bob is written through CustomerDatabase before Alice is typed in, so the list holds
            // a customer with an empty address next to one with an address.
            var customers = new CustomerDatabase(AppData.Instance.FolderFinder);
            customers.SaveCustomer(new Customer { Name = "Bob", Address = "" });
            _host.Run("click btnAdd");
            _host.Run("text txtName Alice");
            _host.Run("text txtAddress 1 Main St");
            _host.Run("click btnDone");

            // Row 0 is expected to be Alice's, and accepting the dialog must remove only her,
            // leaving Bob as the one customer stored.
            Assert.Contains("message: 1 Main St", _host.Run("longitem lstView 0"));
            _host.Run("dialog positive");
            Assert.Equal(new[] { "Bob" }, customers.GetAll().Select(x => x.Name));
        }

        [Fact]
        public void SettingsBeforeAnyControllerReadFindNoFirmwareInformation()
        {
            // The phone is taken off the network before MainActivity starts, so no controller data
            // has been read when the settings item, drawer index 5, is opened.
            _host.Phone.Connected = false;
            _host.Run("start MainActivity");
            _host.Run("dialog positive");
            _host.Run("menu home");
            _host.Run("item drawer 5");
            Assert.DoesNotContain("Rollover", _host.Run("screen"));
            Assert.Contains("Firmware information not found", _host.Run("item list 1"));
        }
    }
}
