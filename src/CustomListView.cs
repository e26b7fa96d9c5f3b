/*
 * ListView subclass with no members beyond an empty constructor.
 */
using Xamarin.Forms;

namespace AlvoNix
{
    public class CustomListView : ListView
    {
        public CustomListView()
        {
        }
    }
}
