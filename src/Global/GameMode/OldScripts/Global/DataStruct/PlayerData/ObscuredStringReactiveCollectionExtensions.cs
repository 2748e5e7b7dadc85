// Plain-string copies of an ObscuredStringReactiveCollection (for saving and for the data mutators).
using System.Collections.Generic;
using System.Linq;

namespace Fentaza.Dreamscapes
{
    public static class ObscuredStringReactiveCollectionExtensions
    {
        /// <summary>
        /// A null collection gives a new empty list instead of throwing; order and duplicates are
        /// kept.
        /// </summary>
        public static List<string> ToStringList(this ObscuredStringReactiveCollection collection)
        {
            return collection == null ? new List<string>() : collection.Select(s => (string)s).ToList();
        }

        /// <summary>
        /// Duplicates collapse. Called on null it still works, because ToStringList handles null.
        /// </summary>
        public static HashSet<string> ToStringHashSet(this ObscuredStringReactiveCollection collection)
        {
            return new HashSet<string>(collection.ToStringList());
        }

        /// <summary>
        /// Also works on null through ToStringList, and keeps order and duplicates.
        /// </summary>
        public static string[] ToStringArray(this ObscuredStringReactiveCollection collection)
        {
            return collection.ToStringList().ToArray();
        }
    }
}
