using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MobileKeyboardLedMgr.Constants
{
    public static class CollectionExtensions
    {
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                collection.Add(item);
            }
        }
    }
}
