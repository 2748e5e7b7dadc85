// A reactive property holding an anti-cheat obscured bool (player data that must not be edited in memory).
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UniRx;

namespace Fentaza.Dreamscapes
{
    [Serializable]
    public class ObscuredBoolReactiveProperty : ReactiveProperty<ObscuredBool>
    {
        public ObscuredBoolReactiveProperty() : base() { }

        public ObscuredBoolReactiveProperty(ObscuredBool initialValue) : base(initialValue) { }
    }
}
