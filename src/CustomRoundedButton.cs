/*
 * Button subclass adding three bindable strings: a font type and separate phone and tablet font
 * sizes. Each defaults to null, and nothing here applies them.
 */
using Xamarin.Forms;
namespace AlvoNix
{
    public class CustomRoundedButton : Button
    {
        public static readonly BindableProperty CustomFontTypeProperty = BindableProperty.Create(nameof(CustomFontType), typeof(string), typeof(CustomRoundedButton), defaultValue: null);

        public string CustomFontType
        {
            get => (string)GetValue(CustomFontTypeProperty);
            set => SetValue(CustomFontTypeProperty, value);
        }

        /// <summary>
        /// The size is typed as string rather than a number, so any reader has to parse it, and a
        /// null value means no size was given.
        /// </summary>
        public static readonly BindableProperty PhoneFontSizeProperty = BindableProperty.Create(nameof(PhoneFontSize), typeof(string), typeof(CustomRoundedButton), defaultValue: null);

        public string PhoneFontSize
        {
            get => (string)GetValue(PhoneFontSizeProperty);
            set => SetValue(PhoneFontSizeProperty, value);
        }

        public static readonly BindableProperty TabletFontSizeProperty = BindableProperty.Create(nameof(TabletFontSize), typeof(string), typeof(CustomRoundedButton), defaultValue: null);

        public string TabletFontSize
        {
            get => (string)GetValue(TabletFontSizeProperty);
            set => SetValue(TabletFontSizeProperty, value);
        }
    }
}
