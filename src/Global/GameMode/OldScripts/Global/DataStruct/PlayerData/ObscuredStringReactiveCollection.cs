// A reactive list of anti-cheat obscured strings (quest ids, purchased decorations, claimed rewards...).
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UniRx;

namespace Fentaza.Dreamscapes
{
    [Serializable]
    public class ObscuredStringReactiveCollection : ReactiveCollection<ObscuredString>
    {
        public ObscuredStringReactiveCollection() : base() { }

        /// <summary>
        /// A null list gives an empty collection. Each plain string is turned into an
        /// ObscuredString and added in order, with duplicates kept.
        /// </summary>
        public ObscuredStringReactiveCollection(IEnumerable<string> values) : base()
        {
            if (values == null)
                return;
            foreach (var value in values)
                Add(value);
        }

        /// <summary>
        /// Hands already obscured values straight to the base constructor.
        /// </summary>
        public ObscuredStringReactiveCollection(IEnumerable<ObscuredString> values) : base(values) { }
    }
}
