/*
 * Contract with a single method that takes a URL string and returns nothing.
 */
namespace AlvoNix
{
    public interface IUrlOpener
    {
        void OpenUrl(string url);
    }
}
