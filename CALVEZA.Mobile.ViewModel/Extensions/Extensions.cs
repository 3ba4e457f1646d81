/*
 * Pluralize adds an "s" unless n is exactly 1 (so 0 gives "items"); NextOf returns the element
 * after a given item.
 */
using System.Collections.Generic;

namespace CALVEZA.Mobile.ViewModel.Extensions
{
    public static class Extensions
    {
        public static string Pluralize(this string str, int n)
        {
            if (n.Equals(1))
                return str;
            return str + "s";            
        }
        public static T NextOf<T>(
            this IList<T> list, T item)
        {
            int index = list.IndexOf(item) + 1;
            // For the last item this gives default; in a non-empty list, an absent item (IndexOf
            // gives -1, so index 0) gives the first element.
            if (index == list.Count) return default(T);
            return list[index];
        }
    }
}
