/*
 * Zone programming callbacks: load a model (old defaults to -1), calibrate, position, advance and
 * rotate, set a point's distance in inches with a bool result, move to an angle, delete points,
 * and save, recall, erase or exit.
 */
using Quadarix.Mobile.ViewModels;

namespace Quadarix.Mobile.AndroidApp
{
    public interface IZoneParent
    {
        void LoadZoneModel(int zoneId, int old = -1);
        void Calibrate(ZoneViewModel model);
        void StartPositioning();
        void StartAdvancing();
        void StopPositioning();
        void CheckPosition();
        bool SetDistance(int pointId, int inches);
        void StartRotating();
        void Save();
        void ExitProgramming();
        void GoToPosition(int currentPosition, int angleToGoTo);
        void DeletePoint(ZonePoint pointToDelete);
        void Recall();
        void Erase();
    }
}
