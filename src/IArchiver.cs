/*
 * Contract for storing text under a file name and reading it back.
 */
namespace AlvoNix
{
    public interface IArchiver
    {
        void ArchiveText(string filename, string text);
        string UnarchiveText(string filename);
    }
}
