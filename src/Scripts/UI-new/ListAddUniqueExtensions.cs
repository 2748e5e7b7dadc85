// Adds an item to a list only when the list does not hold it yet.
using System.Collections.Generic;

namespace Fentaza.Dreamscapes
{
    public static class ListAddUniqueExtensions
    {
        public static bool AddUnique<T>(this List<T> list, T item)
        {
            if (list.Contains(item))
                return false;
            list.Add(item);
            return true;
        }
    }
}
