/*
 * Declares one callback that asks for calibration data for a zone id.
 */
namespace Quadarix.Mobile.AndroidApp
{
    public interface ICalibrateParent
    {
        void LoadCalibration(int zoneId);
    }
}
