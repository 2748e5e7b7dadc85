// Stand-in for Zenject 5 (DI container): DiContainer — bindings, resolution, instantiation and injection by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    internal enum BindScope { Unset, Transient, Single, Cached }
    internal enum BindSource { New, Instance, NewComponentOnNewGameObject, ComponentInNewPrefab, ComponentInHierarchy, Factory }

    internal sealed class Binding
    {
        public DiContainer Container;
        public Type[] Contracts;
        public Type Concrete;                 // null: each contract is its own concrete type
        public object Id;
        public BindScope Scope;
        public BindSource Source;
        public object Instance;
        public Object Prefab;
        public object[] Args = new object[0];
        public Func<InjectContext, bool> Condition;
        public Transform Parent;
        public string Group;
        public string GameObjectName;
        public bool NonLazy;
        public Binding Value;                 // BindFactory: how the factory makes its products
        public Type FactoryValueType;
        public bool IsSignal;

        public string Describe() =>
            string.Join(", ", Contracts.Select(t => t.Name)) + (Concrete != null ? " -> " + Concrete.Name : "") + (Id != null ? " (id " + Id + ")" : "");
    }

    internal interface IZenjectFactory { void Setup(DiContainer container, Binding value, Type valueType); }

    public class DiContainer
    {
        static readonly object[] NoArgs = new object[0];
        static readonly ConditionalWeakTable<object, object> AutoInjected = new ConditionalWeakTable<object, object>();
        static readonly Dictionary<Type, InjectInfo> Infos = new Dictionary<Type, InjectInfo>();
        [ThreadStatic] static HashSet<Type> constructing;
        [ThreadStatic] static int depth;

        readonly List<Binding> bindings = new List<Binding>();
        readonly Dictionary<Type, List<Binding>> byContract = new Dictionary<Type, List<Binding>>();
        readonly Dictionary<object, object> singletons = new Dictionary<object, object>();
        readonly Dictionary<object, GameObject> prefabInstances = new Dictionary<object, GameObject>();

        public DiContainer() : this(null) { }
        public DiContainer(DiContainer parentContainer) { ParentContainer = parentContainer; }

        public DiContainer ParentContainer { get; }
        public Transform DefaultParent { get; set; }
        internal Context Context { get; set; }

        // ---------------------------------------------------------------- binding

        public ConcreteIdBinder Bind<TContract>() => Bind(typeof(TContract));
        public ConcreteIdBinder Bind(params Type[] contractTypes) => AddBinding(contractTypes, null);
        public ConcreteIdBinder BindInterfacesTo<T>() => BindInterfacesTo(typeof(T));
        public ConcreteIdBinder BindInterfacesTo(Type type) => AddBinding(type.GetInterfaces(), type);
        public ConcreteIdBinder BindInterfacesAndSelfTo<T>() => BindInterfacesAndSelfTo(typeof(T));
        public ConcreteIdBinder BindInterfacesAndSelfTo(Type type) => AddBinding(type.GetInterfaces().Concat(new[] { type }).ToArray(), type);
        public ConcreteIdBinder BindInstance<TContract>(TContract instance) => Bind(typeof(TContract)).FromInstance(instance);

        public ConcreteIdBinder DeclareSignal<TSignal>() => DeclareSignal(typeof(TSignal));
        public ConcreteIdBinder DeclareSignal(Type signalType)
        {
            var binder = AddBinding(new[] { signalType }, null).AsCached();
            binder.Binding.IsSignal = true;
            return binder;
        }

        public ConcreteIdBinder BindFactory<TValue, TFactory>()
        {
            var value = new Binding { Container = this, Contracts = new[] { typeof(TValue) }, Scope = BindScope.Transient };
            var factory = AddBinding(new[] { typeof(TFactory) }, null).AsCached().Binding;
            factory.Source = BindSource.Factory;
            factory.Value = value;
            factory.FactoryValueType = typeof(TValue);
            return new ConcreteIdBinder(value);
        }

        ConcreteIdBinder AddBinding(Type[] contracts, Type concrete)
        {
            var b = new Binding { Container = this, Contracts = contracts, Concrete = concrete };
            bindings.Add(b);
            foreach (var t in contracts.Distinct())
            {
                if (!byContract.TryGetValue(t, out var list)) byContract[t] = list = new List<Binding>();
                list.Add(b);
            }
            return new ConcreteIdBinder(b);
        }

        public void Install<TInstaller>() where TInstaller : InstallerBase => Install<TInstaller>(NoArgs);
        public void Install<TInstaller>(object[] extraArgs) where TInstaller : InstallerBase
            => ((TInstaller)Instantiate(typeof(TInstaller), extraArgs)).InstallBindings();

        public bool HasBindingId<TContract>(object identifier) => HasBindingId(typeof(TContract), identifier);
        public bool HasBindingId(Type contractType, object identifier)
            => FindMatches(new InjectContext { Container = this, MemberType = contractType, Identifier = identifier, Optional = true }).Item2.Count > 0;

        // ---------------------------------------------------------------- resolving

        public TContract Resolve<TContract>() => (TContract)Resolve(typeof(TContract));
        public object Resolve(Type contractType) => ResolveId(contractType, null);
        public TContract ResolveId<TContract>(object identifier) => (TContract)ResolveId(typeof(TContract), identifier);
        public object ResolveId(Type contractType, object identifier)
            => Resolve(new InjectContext { Container = this, MemberType = contractType, Identifier = identifier });
        public TContract TryResolve<TContract>() where TContract : class => (TContract)TryResolve(typeof(TContract));
        public object TryResolve(Type contractType) => TryResolveId(contractType, null);
        public object TryResolveId(Type contractType, object identifier)
            => Resolve(new InjectContext { Container = this, MemberType = contractType, Identifier = identifier, Optional = true });

        public object Resolve(InjectContext ctx)
        {
            var type = ctx.MemberType;
            if (type == typeof(DiContainer)) return this;
            var element = ListElementType(type);
            if (element != null)
            {
                var list = ResolveList(ctx, element);
                if (!type.IsArray) return list;
                var array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            var (owner, matches) = FindMatches(ctx);
            if (matches.Count == 0)
            {
                if (ctx.Optional) return type.IsValueType ? Activator.CreateInstance(type) : null;
                throw new ZenjectException("Unable to resolve '" + Name(type) + "'" + (ctx.Identifier != null ? " with id '" + ctx.Identifier + "'" : "")
                    + (ctx.ObjectType != null ? " while injecting '" + Name(ctx.ObjectType) + "'" : "")
                    + ": no binding in this container" + (ParentContainer != null ? " or its parents" : "") + ".");
            }
            if (matches.Count > 1)
                throw new ZenjectException("Found " + matches.Count + " bindings for '" + Name(type) + "'" + (ctx.Identifier != null ? " with id '" + ctx.Identifier + "'" : "")
                    + (ctx.ObjectType != null ? " while injecting '" + Name(ctx.ObjectType) + "'" : "") + " where one was expected: "
                    + string.Join("; ", matches.Select(m => m.Describe())) + ".");
            try { return owner.Provide(matches[0], type, ctx); }
            catch (ZenjectException e) when (ctx.ObjectType != null)
            { throw new ZenjectException(e.Message + "\n  <- needed by '" + Name(ctx.ObjectType) + "' (" + Name(type) + ")", e.InnerException ?? e); }
        }

        IList ResolveList(InjectContext ctx, Type element)
        {
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
            var sub = new InjectContext { Container = ctx.Container, MemberType = element, Identifier = ctx.Identifier, Optional = true, ObjectType = ctx.ObjectType, ObjectInstance = ctx.ObjectInstance };
            for (var c = this; c != null; c = c.ParentContainer)
                foreach (var b in c.LocalMatches(sub)) list.Add(c.Provide(b, element, sub));
            return list;
        }

        static Type ListElementType(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            if (!t.IsGenericType) return null;
            var def = t.GetGenericTypeDefinition();
            return def == typeof(List<>) || def == typeof(IEnumerable<>) || def == typeof(IList<>) || def == typeof(IReadOnlyList<>)
                ? t.GetGenericArguments()[0] : null;
        }

        List<Binding> LocalMatches(InjectContext ctx)
        {
            if (!byContract.TryGetValue(ctx.MemberType, out var list)) return new List<Binding>();
            return list.Where(b => Equals(b.Id, ctx.Identifier) && (b.Condition == null || b.Condition(ctx))).ToList();
        }

        (DiContainer, List<Binding>) FindMatches(InjectContext ctx)
        {
            for (var c = this; c != null; c = c.ParentContainer)
            {
                var m = c.LocalMatches(ctx);
                if (m.Count > 0) return (c, m);
            }
            return (null, new List<Binding>());
        }

        // Every object bound to a contract in this container only (kernel lists), in binding order, without duplicates.
        internal List<T> ResolveLocal<T>()
        {
            var result = new List<T>();
            var ctx = new InjectContext { Container = this, MemberType = typeof(T), Optional = true };
            foreach (var b in bindings)
            {
                if (!b.Contracts.Contains(typeof(T)) || b.Id != null) continue;
                if (b.Condition != null && !b.Condition(ctx)) continue;
                object o;
                try { o = Provide(b, typeof(T), ctx); }
                catch (Exception e) { Debug.LogException(e); continue; }   // one broken binding does not stop the context
                if (o is T t && !result.Any(r => ReferenceEquals(r, t))) result.Add(t);
            }
            return result;
        }

        internal void ResolveNonLazy()
        {
            foreach (var b in bindings.ToList())
                if (b.NonLazy)
                    foreach (var t in b.Contracts)
                        Provide(b, t, new InjectContext { Container = this, MemberType = t, Identifier = b.Id });
        }

        object Provide(Binding b, Type contract, InjectContext ctx)
        {
            if (b.Source == BindSource.Instance)
                return b.Instance;           // as Zenject 5: an instance is given as is, not injected
            var concrete = b.Concrete ?? contract;
            // The stub gives the first active component of that type that FindObjectOfType finds
            // in any loaded scene, whatever the scope. Zenject instead looks the component up in
            // the scene hierarchy of the current context and of any parent contexts.
            if (b.Source == BindSource.ComponentInHierarchy)   // the loaded scenes' own component
                return Object.FindObjectOfType(concrete) ?? throw new ZenjectException("No component '" + Name(concrete) + "' in the scene (binding " + b.Describe() + ").");
            if (b.Source == BindSource.ComponentInNewPrefab)
            {
                GameObject go = null;
                object key = b.Scope == BindScope.Single ? (object)b.Prefab : b;
                if (b.Scope == BindScope.Single || b.Scope == BindScope.Cached)
                    prefabInstances.TryGetValue(key, out go);
                if (go == null)
                {
                    var cache = b.Scope == BindScope.Single || b.Scope == BindScope.Cached;
                    try { go = CreateFromPrefab(b.Prefab, ParentFor(b), b.Args, concrete, g => { if (cache) prefabInstances[key] = g; }); }
                    catch { prefabInstances.Remove(key); throw; }
                }
                var comp = go.GetComponentInChildren(concrete, true);
                if (comp == null) throw new ZenjectException("Prefab '" + go.name + "' has no component '" + Name(concrete) + "' (binding " + b.Describe() + ").");
                return comp;
            }
            if (b.Scope == BindScope.Unset || b.Scope == BindScope.Transient) return Create(b, concrete, null);
            object skey = b.Scope == BindScope.Single && b.Source == BindSource.New ? (object)(concrete, b.Id) : (b, concrete);
            if (singletons.TryGetValue(skey, out var existing) && !(existing is Object uo && uo == null)) return existing;
            try { return Create(b, concrete, o => singletons[skey] = o); }
            catch { singletons.Remove(skey); throw; }   // a half-made single is not kept
        }

        object Create(Binding b, Type concrete, Action<object> register)
        {
            switch (b.Source)
            {
                case BindSource.NewComponentOnNewGameObject:
                {
                    var go = new GameObject(b.GameObjectName ?? concrete.Name);
                    go.SetActive(false);
                    var parent = ParentFor(b);
                    if (parent != null) go.transform.SetParent(parent, false);
                    var comp = go.AddComponent(concrete);
                    register?.Invoke(comp);
                    MarkInjected(comp);
                    InjectExplicit(comp, b.Args);
                    go.SetActive(true);
                    return comp;
                }
                case BindSource.Factory:
                {
                    var factory = Instantiate(concrete, b.Args, register);
                    (factory as IZenjectFactory)?.Setup(this, b.Value, b.FactoryValueType);
                    return factory;
                }
                default:
                    return Instantiate(concrete, b.Args, register);
            }
        }

        // Called by factories: one new product made as the factory's value binding says.
        internal object CreateProduct(Binding value, Type valueType, object[] args)
        {
            var saved = value.Args;
            if (args != null && args.Length > 0) value.Args = saved.Concat(args).ToArray();
            try { return Provide(value, valueType, new InjectContext { Container = this, MemberType = valueType }); }
            finally { value.Args = saved; }
        }

        Transform ParentFor(Binding b)
        {
            if (b.Parent != null) return b.Parent;
            if (string.IsNullOrEmpty(b.Group)) return DefaultParent;
            if (DefaultParent != null)
            {
                var child = DefaultParent.Find(b.Group);
                if (child != null) return child;
                var g = new GameObject(b.Group);
                g.transform.SetParent(DefaultParent, false);
                return g.transform;
            }
            if (Context != null)
                foreach (var root in Context.gameObject.scene.GetRootGameObjects())
                    if (root.name == b.Group) return root.transform;
            return new GameObject(b.Group).transform;
        }

        // ---------------------------------------------------------------- instantiation

        public T Instantiate<T>(IEnumerable<object> extraArgs) => (T)Instantiate(typeof(T), extraArgs);
        public object Instantiate(Type concreteType, IEnumerable<object> extraArgs) => Instantiate(concreteType, extraArgs, null);

        object Instantiate(Type type, IEnumerable<object> extraArgs, Action<object> register)
        {
            if (type.IsAbstract || type.IsInterface)
                throw new ZenjectException("Cannot instantiate abstract type '" + Name(type) + "'; bind it with To<Concrete>().");
            if (typeof(Component).IsAssignableFrom(type))
                throw new ZenjectException("Cannot create component '" + Name(type) + "' with new; bind it FromNewComponentOnNewGameObject, FromComponentInNewPrefab or FromInstance.");
            var extra = new List<object>(extraArgs ?? NoArgs);
            object inst;
            if (typeof(ScriptableObject).IsAssignableFrom(type)) inst = ScriptableObject.CreateInstance(type);
            else
            {
                var ctor = GetInfo(type).Constructor;
                if (ctor == null) inst = Activator.CreateInstance(type);
                else
                {
                    if (constructing == null) constructing = new HashSet<Type>();
                    if (!constructing.Add(type)) throw new ZenjectException("Circular constructor dependency on '" + Name(type) + "'.");
                    try
                    {
                        var args = ctor.GetParameters().Select(p => ResolveParameter(p, type, null, extra)).ToArray();
                        inst = ctor.Invoke(args);
                    }
                    catch (TargetInvocationException e) { throw new ZenjectException("Constructor of '" + Name(type) + "' failed: " + e.InnerException?.Message, e.InnerException); }
                    finally { constructing.Remove(type); }
                }
            }
            register?.Invoke(inst);
            InjectMembers(inst, extra);
            return inst;
        }

        public GameObject InstantiatePrefab(Object prefab) => InstantiatePrefab(prefab, null);
        public GameObject InstantiatePrefab(Object prefab, Transform parentTransform)
            => CreateFromPrefab(prefab, parentTransform ?? DefaultParent, NoArgs, null, null);
        public GameObject InstantiatePrefabResource(string resourcePath) => InstantiatePrefabResource(resourcePath, null);
        public GameObject InstantiatePrefabResource(string resourcePath, Transform parentTransform)
        {
            var prefab = Resources.Load<GameObject>(resourcePath);
            if (prefab == null) throw new ZenjectException("No prefab at Resources path '" + resourcePath + "'.");
            return InstantiatePrefab(prefab, parentTransform);
        }
        public T InstantiatePrefabForComponent<T>(Object prefab) => InstantiatePrefabForComponent<T>(prefab, null, NoArgs);
        public T InstantiatePrefabForComponent<T>(Object prefab, Transform parentTransform, IEnumerable<object> extraArgs)
        {
            var go = CreateFromPrefab(prefab, parentTransform ?? DefaultParent, extraArgs, typeof(T), null);
            var comp = go.GetComponentInChildren(typeof(T), true);
            if (comp == null) throw new ZenjectException("Prefab '" + go.name + "' has no component '" + Name(typeof(T)) + "'.");
            return (T)(object)comp;
        }

        public T InstantiateComponent<T>(GameObject gameObject) where T : Component => InstantiateComponent<T>(gameObject, NoArgs);
        public T InstantiateComponent<T>(GameObject gameObject, IEnumerable<object> extraArgs) where T : Component
            => (T)InstantiateComponent(typeof(T), gameObject, extraArgs);
        public Component InstantiateComponent(Type componentType, GameObject gameObject, IEnumerable<object> extraArgs = null)
        {
            var comp = gameObject.AddComponent(componentType);
            MarkInjected(comp);
            InjectExplicit(comp, extraArgs);
            return comp;
        }

        // Clone inactive (so Awake waits), let the caller see the clone, inject every MonoBehaviour in it, then activate as the prefab was.
        internal GameObject CreateFromPrefab(Object prefab, Transform parent, IEnumerable<object> extraArgs, Type argsTarget, Action<GameObject> beforeInject)
        {
            var source = prefab as GameObject ?? (prefab as Component)?.gameObject;
            if (source == null) throw new ZenjectException("InstantiatePrefab was given no prefab (null).");
            var wasActive = source.activeSelf;
            if (wasActive) source.SetActive(false);
            GameObject go;
            try { go = parent != null ? Object.Instantiate(source, parent) : Object.Instantiate(source); }
            finally { if (wasActive) source.SetActive(true); }
            beforeInject?.Invoke(go);
            var extra = extraArgs?.ToArray() ?? NoArgs;
            var usedArgs = false;
            foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (mb == null || !MarkInjected(mb)) continue;
                var give = !usedArgs && extra.Length > 0 && (argsTarget == null || argsTarget.IsInstanceOfType(mb));
                if (give) usedArgs = true;
                InjectExplicit(mb, give ? extra : NoArgs);
            }
            if (wasActive) go.SetActive(true);
            return go;
        }

        // ---------------------------------------------------------------- injection

        public void Inject(object injectable) => InjectExplicit(injectable, NoArgs);

        public void InjectGameObject(GameObject gameObject)
        {
            foreach (var mb in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
                if (mb != null) { MarkInjected(mb); Inject(mb); }
        }

        void InjectExplicit(object injectable, IEnumerable<object> extraArgs)
        {
            if (injectable == null) throw new ZenjectException("Inject was given null.");
            InjectMembers(injectable, new List<object>(extraArgs ?? NoArgs));
        }

        // Marks an object as injected by an automatic pass; false when it already was.
        internal static bool MarkInjected(object o)
        {
            if (AutoInjected.TryGetValue(o, out _)) return false;
            AutoInjected.Add(o, o);
            return true;
        }

        void InjectMembers(object inst, List<object> extra)
        {
            var type = inst.GetType();
            var info = GetInfo(type);
            if (++depth > 300) { depth = 0; throw new ZenjectException("Injection nested too deeply while injecting '" + Name(type) + "' (circular transient dependency?)."); }
            try
            {
                foreach (var m in info.Members)
                {
                    var value = ResolveMember(m.Type, m.Id, m.Optional, type, inst, extra);
                    if (value == null && m.Optional) continue;
                    if (m.Field != null) m.Field.SetValue(inst, value);
                    else m.Property.SetValue(inst, value);
                }
                foreach (var method in info.Methods)
                {
                    var args = method.GetParameters().Select(p => ResolveParameter(p, type, inst, extra)).ToArray();
                    try { method.Invoke(inst, args); }
                    catch (TargetInvocationException e) { throw new ZenjectException("Inject method " + Name(type) + "." + method.Name + " failed: " + e.InnerException?.Message, e.InnerException); }
                }
            }
            finally { depth--; }
        }

        object ResolveParameter(ParameterInfo p, Type owner, object inst, List<object> extra)
        {
            var attr = p.GetCustomAttribute<InjectAttributeBase>();
            var optional = (attr?.Optional ?? false) || p.IsOptional;
            var value = ResolveMember(p.ParameterType, attr?.Id, optional, owner, inst, extra);
            if (value == null && p.IsOptional && p.HasDefaultValue) return p.DefaultValue;
            return value;
        }

        object ResolveMember(Type type, object id, bool optional, Type owner, object inst, List<object> extra)
        {
            if (id == null)
                for (var i = 0; i < extra.Count; i++)
                    if (type.IsInstanceOfType(extra[i])) { var v = extra[i]; extra.RemoveAt(i); return v; }
            return Resolve(new InjectContext { Container = this, MemberType = type, Identifier = id, Optional = optional, ObjectType = owner, ObjectInstance = inst });
        }

        sealed class InjectMember { public FieldInfo Field; public PropertyInfo Property; public Type Type; public object Id; public bool Optional; }
        sealed class InjectInfo { public ConstructorInfo Constructor; public List<InjectMember> Members = new List<InjectMember>(); public List<MethodInfo> Methods = new List<MethodInfo>(); }

        static InjectInfo GetInfo(Type type)
        {
            lock (Infos)
            {
                if (Infos.TryGetValue(type, out var info)) return info;
                info = new InjectInfo();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                var chain = new List<Type>();
                for (var t = type; t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType) chain.Insert(0, t);
                foreach (var t in chain)
                {
                    foreach (var f in t.GetFields(flags))
                    {
                        var a = f.GetCustomAttribute<InjectAttributeBase>();
                        if (a != null) info.Members.Add(new InjectMember { Field = f, Type = f.FieldType, Id = a.Id, Optional = a.Optional });
                    }
                    foreach (var p in t.GetProperties(flags))
                    {
                        var a = p.GetCustomAttribute<InjectAttributeBase>();
                        if (a != null && p.GetSetMethod(true) != null) info.Members.Add(new InjectMember { Property = p, Type = p.PropertyType, Id = a.Id, Optional = a.Optional });
                    }
                    foreach (var m in t.GetMethods(flags))
                        if (m.GetCustomAttribute<InjectAttributeBase>() != null && !m.IsGenericMethodDefinition) info.Methods.Add(m);
                }
                if (!type.IsValueType && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type))
                {
                    var ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    info.Constructor = ctors.FirstOrDefault(c => c.GetCustomAttribute<InjectAttribute>() != null)
                        ?? ctors.Where(c => c.IsPublic).OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                        ?? ctors.OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
                }
                Infos[type] = info;
                return info;
            }
        }

        static string Name(Type t) => t.IsGenericType
            ? t.Name.Split('`')[0] + "<" + string.Join(", ", t.GetGenericArguments().Select(Name)) + ">"
            : (t.DeclaringType != null ? Name(t.DeclaringType) + "." : "") + t.Name;
    }
}
