using System.Collections.Generic;

namespace Infrastructure.Helpers
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Appends the items in order, null items too, and returns the same collection.
        /// </summary>
        public static ICollection<T> AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                collection.Add(item);
            }
            return collection;
        }
    }
}
