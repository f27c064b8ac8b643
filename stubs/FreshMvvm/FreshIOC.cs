// Stands for FreshMvvm's FreshIOC: a small IoC container (interface registrations are kept as
// singletons, concrete types are built on demand with constructor injection, instances can be named).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace FreshMvvm
{
    public interface IFreshIOC
    {
        /// <summary>
        /// The Register methods return nothing in this stub, so no AsSingleton or AsMultiInstance
        /// choice can follow a registration. FreshMvvm's Register methods return IRegisterOptions
        /// for that choice.
        /// </summary>
        void Register<RegisterType>(RegisterType instance) where RegisterType : class;
        void Register<RegisterType>(RegisterType instance, string name) where RegisterType : class;
        void Register<RegisterType, RegisterImplementation>() where RegisterType : class where RegisterImplementation : class, RegisterType;
        ResolveType Resolve<ResolveType>() where ResolveType : class;
        ResolveType Resolve<ResolveType>(string name) where ResolveType : class;
        object Resolve(Type resolveType);
    }

    public static class FreshIOC
    {
        public static IFreshIOC Container { get; } = new FreshContainer();
    }

    /// <summary>
    /// Interface registrations are singletons built on first resolve; a later registration of the
    /// same type and name replaces the earlier one.
    /// </summary>
    public class FreshContainer : IFreshIOC
    {
        private readonly Dictionary<(Type, string), Func<object>> _factories = new Dictionary<(Type, string), Func<object>>();
        private readonly object _lock = new object();

        public void Register<RegisterType>(RegisterType instance) where RegisterType : class => Register(instance, string.Empty);

        public void Register<RegisterType>(RegisterType instance, string name) where RegisterType : class
        {
            lock (_lock) _factories[(typeof(RegisterType), name ?? string.Empty)] = () => instance;
        }

        public void Register<RegisterType, RegisterImplementation>() where RegisterType : class where RegisterImplementation : class, RegisterType
        {
            object single = null;
            var singleton = typeof(RegisterType).IsInterface || typeof(RegisterType).IsAbstract;
            Func<object> factory = () =>
            {
                if (!singleton) return Build(typeof(RegisterImplementation));
                lock (_lock) return single ??= Build(typeof(RegisterImplementation));
            };
            lock (_lock) _factories[(typeof(RegisterType), string.Empty)] = factory;
        }

        public ResolveType Resolve<ResolveType>() where ResolveType : class => (ResolveType)Resolve(typeof(ResolveType));

        public ResolveType Resolve<ResolveType>(string name) where ResolveType : class => (ResolveType)Resolve(typeof(ResolveType), name);

        public object Resolve(Type resolveType) => Resolve(resolveType, string.Empty);

        private object Resolve(Type type, string name)
        {
            Func<object> factory;
            lock (_lock) _factories.TryGetValue((type, name ?? string.Empty), out factory);
            if (factory != null) return factory();
            if (!string.IsNullOrEmpty(name) || type.IsInterface || type.IsAbstract)
                throw new InvalidOperationException($"Unable to resolve type: {type.FullName}{(string.IsNullOrEmpty(name) ? "" : " named " + name)}");
            return Build(type);
        }

        private bool CanResolve(Type type)
        {
            lock (_lock)
                if (_factories.ContainsKey((type, string.Empty))) return true;
            return type.IsClass && !type.IsAbstract && type != typeof(string);
        }

        /// <summary>Uses the public constructor with the most parameters that can all be resolved.</summary>
        private object Build(Type type)
        {
            var ctor = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => CanResolve(p.ParameterType)))
                ?? throw new InvalidOperationException($"Unable to resolve type: {type.FullName}");
            return ctor.Invoke(ctor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
        }
    }
}
