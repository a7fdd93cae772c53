/*
 * Navigation callbacks, each opening one settings screen such as passwords or firmware info.
 */
namespace Quadarix.Mobile.AndroidApp
{
    public interface ISettingsParent
    {
        void OpenPasswords();
        void OpenWifiModes();
        void OpenEmailLog();
        void OpenAppInfo();
        void OpenFirmwareInfo();
    }
}
