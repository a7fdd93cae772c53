/*
 * Holds the three strings shown in one row: left, middle and right columns.
 */
using Quadarix.Mobile.ViewModels;

namespace Quadarix.Mobile.AndroidApp
{
    public class ThreeColumnData : IThreeColumnData
    {
        public string Left { get; set; }
        public string Middle { get; set; }
        public string Right { get; set; }


    }
}
