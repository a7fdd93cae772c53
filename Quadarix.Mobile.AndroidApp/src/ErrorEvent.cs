/*
 * Plain data holder pairing a title with a message, and neither property is checked.
 */
using Android.Content;
using Android.Util;
using Android.Widget;
using Android.Graphics;
using Android.Runtime;

namespace Quadarix.Mobile.AndroidApp
{
    public class ErrorEvent
    {
        public string Title { get; set; }

        public string Message { get; set; }
    }
}
