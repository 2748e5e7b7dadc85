// Stand-in for Zenject 5 (DI container): inject attributes, the exception type, kernel interfaces and ModestTree helpers.
using System;

namespace Zenject
{
    public abstract class InjectAttributeBase : Attribute
    {
        public object Id { get; set; }
        public bool Optional { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Parameter)]
    public class InjectAttribute : InjectAttributeBase { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Parameter)]
    public class InjectOptionalAttribute : InjectAttributeBase
    {
        public InjectOptionalAttribute() { Optional = true; }
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }
        public ZenjectException(string message, Exception inner) : base(message, inner) { }
    }

    public interface IInitializable { void Initialize(); }
    public interface ITickable { void Tick(); }
    public interface ILateTickable { void LateTick(); }
    public interface IFixedTickable { void FixedTick(); }
    public interface ILateDisposable { void LateDispose(); }

    // Passed to binding conditions: who is being injected with what.
    public class InjectContext
    {
        /// <summary>
        /// Zenject's InjectContext has these as properties and has more members, such as
        /// ParentContext; this stub has only these six public fields.
        /// </summary>
        public DiContainer Container;
        public Type MemberType;
        public object Identifier;
        public bool Optional;
        public Type ObjectType;
        public object ObjectInstance;
    }
}

namespace ModestTree
{
    public static class TypeExtensions
    {
        public static Type[] Interfaces(this Type type) => type.GetInterfaces();
    }

    public static class Assert
    {
        public static Zenject.ZenjectException CreateException(string message) => new Zenject.ZenjectException(message);
    }
}
