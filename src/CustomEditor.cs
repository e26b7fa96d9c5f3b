/*
 * Editor subclass holding border, return-key and search-callback settings as plain properties for
 * other code to read. Nothing here acts on them.
 */
using System;
using Xamarin.Forms;

namespace AlvoNix
{
    public class CustomEditor : Editor
    {
        /// <summary>
        /// CustomHeight is the only bindable member, so it alone can take bindings and styles; it
        /// defaults to 0.0 and holds a double.
        /// </summary>
        public static readonly BindableProperty CustomHeightProperty = BindableProperty.Create(nameof(CustomHeight), typeof(double), typeof(CustomEditor),defaultValue:0.0);

        public float BorderRadius { get; set; }

        public System.Action KeypadSearchClicked { get; set; }

        public string EntryReturnKeyType { get; set; }

        /// <summary>
        /// BorderColor reads and writes this backing property, which starts as Transparent until
        /// assigned.
        /// </summary>
        private Color defaultColor { get; set; } = Color.Transparent;

        public Color BorderColor { get { return defaultColor; } set { defaultColor = value; } }

        private float defaultBorderWidth { get; set; }

        public float BorderWidth { get { return defaultBorderWidth; } set { defaultBorderWidth = value; } }

        public double CustomHeight
        {
            get => (double)GetValue(CustomHeightProperty);
            set => SetValue(CustomHeightProperty, value);
        }
    }
}
