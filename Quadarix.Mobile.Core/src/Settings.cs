/*
 * Exposes the cross-platform settings store through a private property that reads
 * CrossSettings.Current on each access.
 */
using Refractored.Xam.Settings.Abstractions;

using Refractored.Xam.Settings;

namespace Quadarix.Mobile.Core
{
    public static class Settings
    {
        private static ISettings AppSettings => CrossSettings.Current;
    }
}
