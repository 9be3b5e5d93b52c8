using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Box
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Sorts the collection in place, moving items so bound views keep their items.
        /// </summary>
        public static void Sort<T>(this ObservableCollection<T> collection, Comparison<T> comparison)
        {
            var sorted = collection.ToList();
            sorted.Sort(comparison);
            for (int i = 0; i < sorted.Count; ++i)
            {
                int oldIndex = collection.IndexOf(sorted[i]);
                if (oldIndex != i)
                    collection.Move(oldIndex, i);
            }
        }
    }
}
