/*
 * WebView subclass adding a bindable string Uri (default null) and a plain Page string. Neither is
 * loaded into the view here.
 */
using System;
using Xamarin.Forms;
namespace AlvoNix
{
    public class CustomWebView : WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), typeof(CustomWebView), defaultValue: null);

        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }

        public string Page { get; set; }
    }
}
