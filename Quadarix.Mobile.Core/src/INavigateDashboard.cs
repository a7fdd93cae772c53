/*
 * Single asynchronous operation that loads the dashboard.
 */
using System.Threading.Tasks;

namespace Quadarix.Mobile.Core
{
    public interface INavigateDashboard
    {
        Task LoadDashboard();
    }
}
