/*
 * Asynchronous server operations: load, delete by number, and add or edit with a flow value, an
 * address and per-zone flags.
 */
using System.Threading.Tasks;

namespace Quadarix.Mobile.Core
{
    public interface INavigateServer
    {
        Task LoadServers();
        Task AddServer(int flow, string address, bool[] zones);
        Task DeleteServer (int server);
        Task EditServer(int serverId, int flow, string address, bool[] zones);
    }
}
