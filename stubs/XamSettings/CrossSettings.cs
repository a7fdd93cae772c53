// Stand-in for Refractored.Xam.Settings (Xam.Plugins.Settings), which NuGet does not serve here:
// CrossSettings.Current hands out the app's settings object. The project calls no ISettings member.
namespace Refractored.Xam.Settings.Abstractions
{
    public interface ISettings
    {
    }
}

namespace Refractored.Xam.Settings
{
    using Refractored.Xam.Settings.Abstractions;

    public static class CrossSettings
    {
        private static readonly ISettings current = new AppSettings();

        public static ISettings Current => current;

        private class AppSettings : ISettings
        {
        }
    }
}
