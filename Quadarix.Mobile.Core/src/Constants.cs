/*
 * Defines compile-time integer limits for revolutions, zone feet, erase/recall delay and point
 * count.
 */
namespace Quadarix.Mobile.Core
{
    public class Constants
    {
        public const int MaxRevolutionsToRun = 10;
        public const int MinRevolutionsToRun = 1;
        public const int MaxZoneFeet = 25;
        public const int MaxDelayEraseRecall = 6;
        public const int MaxPoints = 50;
    }
}
