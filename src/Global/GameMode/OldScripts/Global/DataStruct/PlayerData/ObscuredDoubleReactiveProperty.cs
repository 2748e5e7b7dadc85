// A reactive property holding an anti-cheat obscured double (player data that must not be edited in memory).
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UniRx;

namespace Fentaza.Dreamscapes
{
    [Serializable]
    public class ObscuredDoubleReactiveProperty : ReactiveProperty<ObscuredDouble>
    {
        public ObscuredDoubleReactiveProperty() : base() { }

        public ObscuredDoubleReactiveProperty(ObscuredDouble initialValue) : base(initialValue) { }
    }
}
