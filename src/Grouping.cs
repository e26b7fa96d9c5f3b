/*
 * Observable collection of items tagged with a group key, with a visibility flag that starts true.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace AlvoNix
{
    public class Grouping<K, T> : ObservableCollection<T>
    {
        public K Key { get; private set; }
        public bool IsVisible { get; set; } = true;

        public Grouping(K key, IEnumerable<T> items)
        {
            Key = key;
            // Adds to the inner Items list, so no change notifications are raised.
            foreach (var item in items)
                this.Items.Add(item);
        }
    }
}
