// Stand-in for Zenject 5 (DI container): the fluent binder returned by Bind / BindInstance / DeclareSignal / BindFactory.
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    /// <summary>
    /// Records each fluent call on the shared Binding and returns this same binder, so the calls
    /// chain in any order. Real Zenject instead returns a narrower binder type after each step, and
    /// that limits which calls can follow.
    /// </summary>
    public class ConcreteIdBinder
    {
        internal readonly Binding Binding;
        internal ConcreteIdBinder(Binding binding) { Binding = binding; }

        public ConcreteIdBinder WithId(object identifier) { Binding.Id = identifier; return this; }

        public ConcreteIdBinder To<TConcrete>() => To(typeof(TConcrete));
        public ConcreteIdBinder To(Type concreteType)
        {
            foreach (var c in Binding.Contracts)
                if (!c.IsAssignableFrom(concreteType))
                    throw new ZenjectException("Cannot bind '" + c.Name + "' to '" + concreteType.Name + "': it does not derive from it.");
            Binding.Concrete = concreteType;
            return this;
        }

        public ConcreteIdBinder FromInstance(object instance)
        {
            foreach (var c in Binding.Contracts)
                if (instance != null && !c.IsInstanceOfType(instance))
                    throw new ZenjectException("Cannot bind '" + c.Name + "' to an instance of '" + instance.GetType().Name + "'.");
            Binding.Source = BindSource.Instance;
            Binding.Instance = instance;
            if (Binding.Scope == BindScope.Unset) Binding.Scope = BindScope.Single;
            return this;
        }
        public ConcreteIdBinder FromNewComponentOnNewGameObject() { Binding.Source = BindSource.NewComponentOnNewGameObject; return this; }
        public ConcreteIdBinder FromComponentInHierarchy() { Binding.Source = BindSource.ComponentInHierarchy; return this; }
        public ConcreteIdBinder FromComponentInNewPrefab(Object prefab)
        {
            if (prefab == null) throw new ZenjectException("FromComponentInNewPrefab was given a null prefab for " + Binding.Describe() + ".");
            Binding.Source = BindSource.ComponentInNewPrefab;
            Binding.Prefab = prefab;
            return this;
        }

        public ConcreteIdBinder UnderTransform(Transform parent) { Binding.Parent = parent; return this; }
        public ConcreteIdBinder UnderTransformGroup(string group) { Binding.Group = group; return this; }

        public ConcreteIdBinder AsSingle() { Binding.Scope = BindScope.Single; return this; }
        public ConcreteIdBinder AsCached() { Binding.Scope = BindScope.Cached; return this; }

        public ConcreteIdBinder WhenInjectedInto<T>() => WhenInjectedInto(typeof(T));
        public ConcreteIdBinder WhenInjectedInto(params Type[] targets)
            => When(ctx => ctx.ObjectType != null && targets.Any(t => t.IsAssignableFrom(ctx.ObjectType)));
        public ConcreteIdBinder When(Func<InjectContext, bool> condition) { Binding.Condition = condition; return this; }

        // Signals declared with DeclareSignal: no handler bookkeeping needed here.
    }
}
