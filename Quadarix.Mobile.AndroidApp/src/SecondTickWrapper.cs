/*
 * Carries a countdown's completion callback, its length in seconds and the number of ticks counted
 * so far.
 */
using System;
namespace Quadarix.Mobile.AndroidApp
{
    public class SecondTickWrapper
    {
        public System.Action Action { get; set; }

        public int MaxDelay { get; set; }

        public int Count { get; set; }
    }
}
