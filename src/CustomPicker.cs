/*
 * Picker subclass with no members beyond an empty constructor.
 */
using Xamarin.Forms;

namespace AlvoNix
{
    public class CustomPicker: Picker
    {
        public CustomPicker()
        {
        }
    }
}
