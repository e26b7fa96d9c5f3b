/*
 * StackLayout subclass with a bindable IsFav flag (default false), plus plain border radius,
 * border color, border width and a background color held as a string.
 */
using Xamarin.Forms;
namespace AlvoNix
{
    public class CustomRoundedLayout : StackLayout
    {
        public static readonly BindableProperty IsFavProperty = BindableProperty.Create(nameof(IsFav), typeof(bool), typeof(CustomRoundedLayout), defaultValue: false);

        public bool IsFav
        {
            get => (bool)GetValue(IsFavProperty);
            set => SetValue(IsFavProperty, value);
        }

        public float BorderRadius { get; set; }

        private string defaultBGColor { get; set; }

        /// <summary>
        /// Kept as a string, not a Color, and null until set, so whatever reads it must convert it.
        /// </summary>
        public string BGColor { get { return defaultBGColor; } set { defaultBGColor = value; } }

        /// <summary>
        /// Has no initializer, so the border color starts as default(Color).
        /// </summary>
        private Color defaultColor { get; set; }

        public Color BorderColor { get { return defaultColor; } set { defaultColor = value; } }

        private float defaultBorderWidth { get; set; }

        public float BorderWidth { get { return defaultBorderWidth; } set { defaultBorderWidth = value; } }
    }
}
