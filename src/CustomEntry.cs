/*
 * Entry subclass carrying border, gravity, text key, max length, return-key and search-callback
 * settings as plain properties that nothing here reads. IsChangePasswordPage is the one bindable
 * value, defaulting to false.
 */
using System;
using Xamarin.Forms;

namespace AlvoNix
{
    public class CustomEntry : Entry
    {
        public System.Action KeypadSearchClicked { get; set; }

        public string EntryReturnKeyType { get; set; }

        public string Gravity { get; set; }

        public string TextKey { get; set; }

        public float BorderRadius { get; set; }

        private Color defaultColor { get; set; } = Color.Transparent;

        public Color BorderColor { get { return defaultColor; } set { defaultColor = value; } }

        /// <summary>
        /// A plain int that starts at 0; this class does not trim Text to it.
        /// </summary>
        public int MaxLength { get; set; }

        private float defaultBorderWidth { get; set; }

        public float BorderWidth { get { return defaultBorderWidth; } set { defaultBorderWidth = value; } }

        /// <summary>
        /// custom bindable property to identify change password
        /// </summary>
        public static readonly BindableProperty IsChangePasswordPageProperty = BindableProperty.Create(nameof(IsChangePasswordPage), typeof(bool), typeof(CustomEntry), defaultValue: false);

        /// <summary>
        /// Stored through IsChangePasswordPageProperty, so bindings and styles can set it like any
        /// bindable property.
        /// </summary>
        public bool IsChangePasswordPage
        {
            get => (bool)GetValue(IsChangePasswordPageProperty);
            set => SetValue(IsChangePasswordPageProperty, value);
        }
    }
}
