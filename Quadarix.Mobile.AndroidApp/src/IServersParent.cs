/*
 * Server callbacks: load the list, and add, edit or delete servers with their flow meter, address,
 * zones and sensor option.
 */
using Quadarix.Mobile.ViewModels;

namespace Quadarix.Mobile.AndroidApp
{
    public interface IServersParent
    {
        void LoadServers();
        void AddServer(int flowMeter, string address, Zone[] zones, SensorOption sensorOption);
        void DeleteServer(int id);
        void EditServer(int id, int flowMeter, string address, Zone[] zones, SensorOption option);
    }
}
