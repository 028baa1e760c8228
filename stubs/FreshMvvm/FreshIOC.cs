// Stands in for FreshMvvm's FreshIOC (TinyIoC): registrations by type and name, singletons by default for
// interface registrations, constructor injection with the greediest resolvable constructor.
using System;
using System.Collections.Generic;
using System.Linq;

namespace FreshMvvm
{
    public static class FreshIOC
    {
        public static IFreshIOC Container { get; } = new FreshTinyIOC();
    }

    public interface IFreshIOC
    {
        void Register<T>(T instance, string name) where T : class;
        IRegisterOptions Register<TInterface, TImplementation>() where TInterface : class where TImplementation : class, TInterface;
        T Resolve<T>() where T : class;
        T Resolve<T>(string name) where T : class;
        object Resolve(Type type);
        void Unregister<T>();
        void Unregister<T>(string name);
    }

    public interface IRegisterOptions
    {
        IRegisterOptions AsSingleton();
        IRegisterOptions AsMultiInstance();
        IRegisterOptions UsingConstructor<T>(Func<T> constructor);
    }

    internal class FreshTinyIOC : IFreshIOC
    {
        private class Entry : IRegisterOptions
        {
            public Type Implementation;
            public Func<object> Constructor;
            public bool Singleton;
            public object Instance;

            public IRegisterOptions AsSingleton() { Singleton = true; return this; }
            public IRegisterOptions AsMultiInstance() { Singleton = false; return this; }
            /// <summary>
            /// This stub calls the given delegate itself to build each instance. TinyIoC takes an
            /// expression instead, uses it only to pick a constructor, and resolves that
            /// constructor's arguments from the container.
            /// </summary>
            public IRegisterOptions UsingConstructor<T>(Func<T> constructor) { Constructor = () => constructor(); return this; }
        }

        private readonly Dictionary<(Type, string), Entry> _entries = new Dictionary<(Type, string), Entry>();

        public void Register<T>(T instance, string name) where T : class => Set(typeof(T), name, new Entry { Singleton = true, Instance = instance });

        public IRegisterOptions Register<TInterface, TImplementation>() where TInterface : class where TImplementation : class, TInterface
        {
            // TinyIoC: an interface or abstract registration is a singleton unless told otherwise
            var entry = new Entry { Implementation = typeof(TImplementation), Singleton = typeof(TInterface).IsAbstract };
            Set(typeof(TInterface), "", entry);
            return entry;
        }

        public T Resolve<T>() where T : class => (T)Resolve(typeof(T), "");

        public T Resolve<T>(string name) where T : class => (T)Resolve(typeof(T), name);

        public object Resolve(Type type) => Resolve(type, "");

        public void Unregister<T>() => Unregister<T>("");

        public void Unregister<T>(string name)
        {
            lock (_entries) _entries.Remove((typeof(T), name));
        }

        private void Set(Type type, string name, Entry entry)
        {
            lock (_entries) _entries[(type, name)] = entry;
        }

        private Entry Find(Type type, string name)
        {
            lock (_entries) return _entries.TryGetValue((type, name), out var entry) ? entry : null;
        }

        private object Resolve(Type type, string name)
        {
            var entry = Find(type, name);
            if (entry == null)
            {
                if (name.Length == 0 && CanConstruct(type))
                    return Construct(type);
                // This stub throws a plain Exception with this message; TinyIoC throws its own
                // TinyIoCResolutionException, so a catch written for that type will not see this
                // one.
                throw new Exception("Unable to resolve type: " + type.FullName);
            }
            if (!entry.Singleton)
                return Create(entry);
            lock (entry)
                return entry.Instance ?? (entry.Instance = Create(entry));
        }

        private object Create(Entry entry) => entry.Constructor != null ? entry.Constructor() : Construct(entry.Implementation);

        private static bool CanConstruct(Type type) => type.IsClass && !type.IsAbstract && type != typeof(string);

        private bool CanResolve(Type type) => Find(type, "") != null || CanConstruct(type);

        private object Construct(Type type)
        {
            foreach (var constructor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                var parameters = constructor.GetParameters();
                if (parameters.All(p => CanResolve(p.ParameterType) || p.HasDefaultValue))
                    return constructor.Invoke(parameters.Select(p => CanResolve(p.ParameterType) ? Resolve(p.ParameterType, "") : p.DefaultValue).ToArray());
            }
            throw new Exception("Unable to resolve type: " + type.FullName);
        }
    }
}
