/*
 * Posts a named internal notification, either bare or with string key-value data.
 */
using System.Collections.Generic;

namespace Quadarix.Mobile.Core
{
    public interface INotificationInternal
    {
        void PostInternalNotification(string name);
        void PostInternalNotification(string name, Dictionary<string, string> data);
    }
}
