/*
 * Opens firmware information and the saved-passwords page from the Settings list, then adds,
 * renames and deletes a saved network. The save is checked in the app's shared preferences file.
 */
using System.IO;
using Xunit;

namespace Quadarix.Tests.App
{
    /// <summary>
    /// J22: the Settings list's rows open their pages; firmware information and the saved
    /// passwords.
    /// </summary>
    public class SettingsTests : ConnectedAppTest
    {
        [Fact]
        public void FirmwareInformationAndSavedPasswordsOpenFromTheirRows()
        {
            Host.Run("menu home");
            Host.Run("item drawer 5");
            Assert.Contains("3: Saved passwords", Host.Run("screen"));
            // Row 1 shows the controller's revision and battery in a dialog.
            Assert.Contains("Rev: E2.1 \n\nBattery: 3.9", Host.Run("item list 1"));
            Host.Run("dialog positive");

            Host.Run("item list 3");
            Host.Run("menu menu_add");
            // A network name is checked before a password, so each missing field gets its own
            // toast.
            Assert.Contains("toast: Please enter a network name.", Host.Run("click connect"));
            Host.Run("text title HomeNet");
            Assert.Contains("toast: Please enter a password.", Host.Run("click connect"));
            Host.Run("text message secret");
            Host.Run("click connect");
            // Row 0 is the network just added; renaming it must reach both the list and ssid.json.
            Host.Run("item list 0");
            Host.Run("text title Cafe");
            Host.Run("click connect");
            Assert.Contains("0: Cafe", Host.Run("screen"));
            Assert.Contains("Cafe", File.ReadAllText(Path.Combine(Host.Phone.DataFolder, "shared_prefs", "ssid.json")));

            // Long-press and confirm delete the only entry, leaving the empty-list text.
            Host.Run("longitem list 0");
            Host.Run("dialog positive");
            Assert.Contains("No SSID's", Host.Run("screen"));
        }
    }
}
