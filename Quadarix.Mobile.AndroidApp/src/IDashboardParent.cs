/*
 * Callbacks a dashboard view uses to load data by server id and clear errors.
 */
namespace Quadarix.Mobile.AndroidApp
{
    public interface IDashboardParent
    {
        void LoadDashboard(int serverId);
        void ClearError(int server, int zone, int position);
        void Test();
    }
}
