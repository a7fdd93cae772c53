/*
 * Formats a minute count as zero-padded hours:minutes, folding whole days into the hours, so 1500
 * minutes gives 25:00.
 */
using System;

namespace Quadarix.Mobile.Common
{
    public static class Utils
    {
        public static string GetRunTimeDisplay(int totalMinutes) {
            var runTime = new TimeSpan(0, totalMinutes, 0);
            var runTimeDisplay = "";
            var hours = runTime.Hours;
            if (runTime.Days > 0)
                hours += runTime.Days * 24;

            // Padding only reaches two digits, so 100 or more hours print in full.
            if (hours < 10)
                runTimeDisplay += "0";
            runTimeDisplay += hours + ":";
            if (runTime.Minutes < 10)
                runTimeDisplay += "0";

            runTimeDisplay += runTime.Minutes;

            return runTimeDisplay;
        }
    }
}
