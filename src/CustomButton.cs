/*
 * Button subclass carrying an extra TextKey string that it never reads itself.
 */
using Xamarin.Forms;

namespace AlvoNix
{
    public class CustomButton: Button
    {
        public string TextKey { get; set; }
    }
}
