/*
 * Single asynchronous operation that loads the schedule.
 */
using System.Threading.Tasks;

namespace Quadarix.Mobile.Core
{
    public interface INavigateSchedule
    {
        Task LoadSchedule();
    }
}
