/*
 * Provides a helper that turns a boolean array into the indices of its true entries.
 */
#region

using System.Collections.Generic;
using Quadarix.Mobile.HttpClient;
using Quadarix.Mobile.ViewModels;

#endregion

namespace Quadarix.Mobile.Core
{
    public static class Utils
    {
        public static IList<int> GetIndices(bool[] vals)
        {
            var list = new List<int>();

            // Scanning runs from the last index down, so indices come out in descending order:
            // {true, false, true} yields [2, 0], and an empty array yields an empty list.
            for (int i = vals.Length - 1; i >= 0; --i)
            {
                if (vals[i])
                {
                    list.Add(i);
                }
            }
            return list;
        }
    }
}
