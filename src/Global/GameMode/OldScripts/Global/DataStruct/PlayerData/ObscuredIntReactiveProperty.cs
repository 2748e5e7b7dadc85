// A reactive property holding an anti-cheat obscured int (player data that must not be edited in memory).
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UniRx;

namespace Fentaza.Dreamscapes
{
    [Serializable]
    public class ObscuredIntReactiveProperty : ReactiveProperty<ObscuredInt>
    {
        public ObscuredIntReactiveProperty() : base() { }

        public ObscuredIntReactiveProperty(ObscuredInt initialValue) : base(initialValue) { }
    }
}
