/*
 * Label subclass with a bindable Html string, default null. This class does not turn it into
 * displayed text itself.
 */
using Xamarin.Forms;

namespace AlvoNix
{
    public class HtmlLabel : Label
    {
        public static readonly BindableProperty HtmlProperty = BindableProperty.Create(nameof(Html), typeof(string), typeof(HtmlLabel), defaultValue: null);

        public string Html
        {
            get => (string)GetValue(HtmlProperty);
            set => SetValue(HtmlProperty, value);
        }
    }
}
