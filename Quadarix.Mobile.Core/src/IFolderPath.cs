/*
 * Resolves a bare file name to a full path, as CustomerDatabase does.
 */
namespace Quadarix.Mobile.Core
{
    public interface IFolderPath
    {
        string GetFilepath(string filename);
    }
}
