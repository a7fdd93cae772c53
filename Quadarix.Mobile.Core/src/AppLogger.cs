/*
 * Implements ILogger by forwarding every message to Logger.Debug.
 */
using QuadaRix.Mobile.Logger;

namespace Quadarix.Mobile.Core
{
    public class AppLogger : ILogger
    {
        public void Log(string message)
        {
            Logger.Debug(message);
        }
    }
}
