/*
 * Provides a base for view models that raises a Xamarin.Forms property-changing event and the
 * standard property-changed event when a bound property gets a new value. Every property setter
 * goes through SetProperty, which compares the old and new values, runs the optional callbacks,
 * writes the field and then fires the events in a fixed order. Derived classes such as the login
 * view model inherit the title, busy and layout flags. They can also resolve the progress and
 * settings services through the two service properties.
 */
using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Collections.Generic;
using Xamarin.Forms;

namespace AlvoNix
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Each *PropertyName constant is the exact name passed to the events, so it must match its
        /// property's name for bindings to refresh.
        /// </summary>
        public const string TitlePropertyName = "Title";
        private string title = string.Empty;

        public const string SubtitlePropertyName = "Subtitle";
        private string subTitle = string.Empty;

        public const string IconPropertyName = "Icon";
        private string icon = null;

        public const string IsBusyPropertyName = "IsBusy";
        private bool isBusy;

        public const string RefreshPropertyName = "Refresh";
        private bool isRefresh = false;


        public const string showSideLayoutPropertyName = "ShowSideLayout";
        private bool showSideLayout = false;

        public BaseViewModel()
        {

        }


        protected INavigation navigationRef;
        protected Page pageRef;

        protected void InitPage()
        {
        }

        protected void CleanPage()
        {
        }

        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value, TitlePropertyName); }
        }

        public string Subtitle
        {
            get { return subTitle; }
            set { SetProperty(ref subTitle, value, SubtitlePropertyName); }
        }

        public string Icon
        {
            get { return icon; }
            set { SetProperty(ref icon, value, IconPropertyName); }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value, IsBusyPropertyName); }
        }

        public bool Refresh
        {
            get { return isRefresh; }
            set { SetProperty(ref isRefresh, !isRefresh, RefreshPropertyName); }
        }

        /// <summary>
        /// Assigning a value that EqualityComparer&lt;T&gt;.Default finds equal raises nothing;
        /// setting Title from "A" to "A" returns before any callback or event. Otherwise onChanging
        /// sees the incoming value while the field still holds the old one. Then the field is
        /// written and onChanged runs, and PropertyChanged fires last so listeners read the new
        /// value.
        /// </summary>
        protected void SetProperty<T>(ref T backingStore, T value,
                                        string propertyName,
                                        Action onChanged = null,
                                        Action<T> onChanging = null)
        {
            // Any exception from a callback or event handler is caught and discarded, so a setter
            // never throws; if onChanging throws, the field keeps its old value.
            try
            {
                if (EqualityComparer<T>.Default.Equals(backingStore, value))
                    return;

                if (onChanging != null)
                    onChanging(value);

                OnPropertyChanging(propertyName);
                backingStore = value;

                if (onChanged != null)
                    onChanged();

                OnPropertyChanged(propertyName);
            }
            catch (Exception)
            {
            }
        }

        #region INotifyPropertyChanging implementation
        /// <summary>
        /// Declared with the Xamarin.Forms handler type, and the class lists no
        /// INotifyPropertyChanging interface, so only code that knows this class can subscribe.
        /// </summary>
        public event Xamarin.Forms.PropertyChangingEventHandler PropertyChanging;

        public void OnPropertyChanging(string propertyName)
        {
            try
            {
                if (PropertyChanging == null)
                    return;

                PropertyChanging(this, new Xamarin.Forms.PropertyChangingEventArgs(propertyName));
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            try
            {
                if (PropertyChanged == null)
                    return;

                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each read asks DependencyService for the registered implementation, and assigning to the
        /// property has no effect.
        /// </summary>
        protected IProgressService IProgressService
        {
            get { return DependencyService.Get<IProgressService>(); }
            set { }
        }

        protected ISettingService ISettingService
        {
            get { return DependencyService.Get<ISettingService>(); }
            set { }
        }
        #endregion

        public bool ShowSideLayout
        {
            get
            {
                return showSideLayout;
            }
            set
            {
                SetProperty(ref showSideLayout, value, showSideLayoutPropertyName);
            }
        }


    }
}
