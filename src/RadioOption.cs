using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace AlvoNix
{
    public class RadioOption : INotifyPropertyChanged
    {
        /// <summary>
        /// RadioCategory can be used to group radio buttons 
        /// </summary>
        public RadioCategory Category { get; }
        /// <summary>
        /// Title to display near the radio button
        /// </summary>
        public string Title { get; }
        public int LanguageId { get; }

        private bool _isSelected{get; set;}

        /// <summary>
        /// Denotes wether or not the radio button is selected
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Notifies only on a real change, so assigning the current value again raises no
                // event.
                if (value != _isSelected)
                {
                    _isSelected = value;
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Creates a new radio option
        /// </summary>
        /// <param name="title"></param>
        /// <param name="LanguageId"></param>
        /// <param name="isSelected"></param>
        public RadioOption(string title, int LanguageId, bool isSelected = false)
        {
            Title = title;
            // This goes through the setter, but no handler can be attached yet, so construction
            // notifies nobody.
            IsSelected = isSelected;
            this.LanguageId = LanguageId;
        }

        // Notifies the UI that a property was changed
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the caller's property name, here "IsSelected", so the setter
        /// passes nothing.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
