// Stand-in for Zenject 5 (DI container): signals (declared with DeclareSignal, injected where needed) and factories.
using System;
using System.Collections.Generic;

namespace Zenject
{
    public interface ISignal { int NumListeners { get; } }

    public abstract class SignalBase : ISignal
    {
        readonly List<Delegate> listeners = new List<Delegate>();
        public int NumListeners => listeners.Count;

        protected void Add(Delegate listener)
        {
            if (listener == null) throw new ZenjectException("Listen was given null on signal '" + GetType().Name + "'.");
            if (!listeners.Contains(listener)) listeners.Add(listener);
        }
        protected void Remove(Delegate listener) => listeners.Remove(listener);
        protected Delegate[] Snapshot() => listeners.ToArray();
    }

    public class Signal<TDerived> : SignalBase where TDerived : Signal<TDerived>
    {
        public void Listen(Action listener) => Add(listener);
        public void Unlisten(Action listener) => Remove(listener);
        public void Fire() { foreach (Action l in Snapshot()) l(); }
    }

    public class Signal<TDerived, TParam1> : SignalBase where TDerived : Signal<TDerived, TParam1>
    {
        public void Listen(Action<TParam1> listener) => Add(listener);
        public void Unlisten(Action<TParam1> listener) => Remove(listener);
        public void Fire(TParam1 p1) { foreach (Action<TParam1> l in Snapshot()) l(p1); }
    }

    public class Signal<TDerived, TParam1, TParam2> : SignalBase where TDerived : Signal<TDerived, TParam1, TParam2>
    {
        public void Listen(Action<TParam1, TParam2> listener) => Add(listener);
        public void Unlisten(Action<TParam1, TParam2> listener) => Remove(listener);
        public void Fire(TParam1 p1, TParam2 p2) { foreach (Action<TParam1, TParam2> l in Snapshot()) l(p1, p2); }
    }

    public class Signal<TDerived, TParam1, TParam2, TParam3> : SignalBase where TDerived : Signal<TDerived, TParam1, TParam2, TParam3>
    {
        public void Listen(Action<TParam1, TParam2, TParam3> listener) => Add(listener);
        public void Unlisten(Action<TParam1, TParam2, TParam3> listener) => Remove(listener);
        public void Fire(TParam1 p1, TParam2 p2, TParam3 p3) { foreach (Action<TParam1, TParam2, TParam3> l in Snapshot()) l(p1, p2, p3); }
    }

    /// <summary>
    /// This class is empty in this stub, unlike Zenject, which gives the four-parameter signal its
    /// own Listen, Unlisten and Fire methods.
    /// </summary>
    public class Signal<TDerived, TParam1, TParam2, TParam3, TParam4> : SignalBase where TDerived : Signal<TDerived, TParam1, TParam2, TParam3, TParam4>
    {
    }

    public interface IFactory<TValue> { TValue Create(); }
    public interface IFactory<TParam1, TValue> { TValue Create(TParam1 param); }

    // Bound with BindFactory<TValue, TFactory>(); each Create makes a new product as the binding says (FromNew, FromComponentInNewPrefab...).
    public class Factory<TValue> : IFactory<TValue>, IZenjectFactory
    {
        DiContainer container;
        Binding value;
        Type valueType;
        void IZenjectFactory.Setup(DiContainer c, Binding v, Type t) { container = c; value = v; valueType = t; }
        public virtual TValue Create() => (TValue)Product(null);
        protected object Product(object[] args)
        {
            if (container == null) throw new ZenjectException("Factory '" + GetType().Name + "' was not created by BindFactory.");
            return container.CreateProduct(value, valueType, args);
        }
    }

    public class Factory<TParam1, TValue> : IFactory<TParam1, TValue>, IZenjectFactory
    {
        DiContainer container;
        Binding value;
        Type valueType;
        void IZenjectFactory.Setup(DiContainer c, Binding v, Type t) { container = c; value = v; valueType = t; }
        public virtual TValue Create(TParam1 param)
        {
            if (container == null) throw new ZenjectException("Factory '" + GetType().Name + "' was not created by BindFactory.");
            return (TValue)container.CreateProduct(value, valueType, new object[] { param });
        }
    }

    public class PlaceholderFactory<TValue> : Factory<TValue> { }
}
