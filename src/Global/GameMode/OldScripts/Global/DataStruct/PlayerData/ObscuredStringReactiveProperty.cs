// A reactive property holding an anti-cheat obscured string (player data that must not be edited in memory).
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UniRx;

namespace Fentaza.Dreamscapes
{
    [Serializable]
    public class ObscuredStringReactiveProperty : ReactiveProperty<ObscuredString>
    {
        public ObscuredStringReactiveProperty() : base() { }

        public ObscuredStringReactiveProperty(ObscuredString initialValue) : base(initialValue) { }
    }
}
