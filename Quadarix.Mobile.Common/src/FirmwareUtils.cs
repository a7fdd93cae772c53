/*
 * Reports whether a revision's first character is 'D' or later; blank revisions give false.
 */
namespace Quadarix.Mobile.Common
{
    public static class FirmwareUtils
    {
        public static bool IsAtLeastVersionD(string rev) {
            return !string.IsNullOrWhiteSpace(rev) &&
                   rev.ToCharArray()[0] >= 'D';
        }
    }
}
