// Stand-in for FreshMvvm (FreshIOC and IFreshIOC): the app's service container.
// It keeps registered instances (optionally by name) and interface-to-class registrations
// (built once, on first resolve); a class that is not registered is built anew on each resolve,
// its constructor's parameters resolved through the container.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace FreshMvvm
{
    /// <summary>
    /// Every Register method here returns nothing, while FreshMvvm's IFreshIOC returns registration
    /// options from Register, so a call chained onto a registration, such as AsSingleton or
    /// AsMultiInstance, has no counterpart in this stub.
    /// </summary>
    public interface IFreshIOC
    {
        void Register<T>(T instance) where T : class;

        void Register<T>(T instance, string name) where T : class;

        void Register<TInterface, TImplementation>()
            where TInterface : class
            where TImplementation : class, TInterface;

        T Resolve<T>() where T : class;

        T Resolve<T>(string name) where T : class;
    }

    public static class FreshIOC
    {
        internal const string DefaultNavigationServiceName = "DefaultNavigationServiceName";

        private static readonly SimpleContainer container = new SimpleContainer();

        public static IFreshIOC Container
        {
            get { return container; }
        }

        // Creates an object of the given type, resolving its constructor's parameters.
        internal static object Build(Type type)
        {
            return container.Resolve(type);
        }

        private class SimpleContainer : IFreshIOC
        {
            private readonly object gate = new object();
            // Key: the registered type and the name ("" when unnamed).
            private readonly Dictionary<Tuple<Type, string>, object> instances = new Dictionary<Tuple<Type, string>, object>();
            private readonly Dictionary<Type, Type> implementations = new Dictionary<Type, Type>();

            public void Register<T>(T instance) where T : class
            {
                Register(instance, "");
            }

            public void Register<T>(T instance, string name) where T : class
            {
                lock (gate)
                {
                    instances[Tuple.Create(typeof(T), name ?? "")] = instance;
                }
            }

            public void Register<TInterface, TImplementation>()
                where TInterface : class
                where TImplementation : class, TInterface
            {
                lock (gate)
                {
                    implementations[typeof(TInterface)] = typeof(TImplementation);
                    instances.Remove(Tuple.Create(typeof(TInterface), ""));
                }
            }

            public T Resolve<T>() where T : class
            {
                return (T)Resolve(typeof(T));
            }

            public T Resolve<T>(string name) where T : class
            {
                lock (gate)
                {
                    object instance;
                    if (instances.TryGetValue(Tuple.Create(typeof(T), name ?? ""), out instance))
                    {
                        return (T)instance;
                    }
                }
                throw new InvalidOperationException("Nothing is registered as " + typeof(T).FullName + " under the name '" + name + "'");
            }

            public object Resolve(Type type)
            {
                Type implementation;
                lock (gate)
                {
                    object instance;
                    if (instances.TryGetValue(Tuple.Create(type, ""), out instance))
                    {
                        return instance;
                    }
                    implementations.TryGetValue(type, out implementation);
                }

                if (implementation != null)
                {
                    // A registered implementation is built once and then reused.
                    object built = Construct(implementation);
                    lock (gate)
                    {
                        object instance;
                        if (instances.TryGetValue(Tuple.Create(type, ""), out instance))
                        {
                            return instance;
                        }
                        instances[Tuple.Create(type, "")] = built;
                    }
                    return built;
                }

                if (!CanConstruct(type))
                {
                    throw new InvalidOperationException("Nothing is registered as " + type.FullName + " and it cannot be built");
                }
                return Construct(type);
            }

            private bool CanResolve(Type type)
            {
                lock (gate)
                {
                    if (instances.ContainsKey(Tuple.Create(type, "")) || implementations.ContainsKey(type))
                    {
                        return true;
                    }
                }
                return CanConstruct(type);
            }

            private static bool CanConstruct(Type type)
            {
                return type.IsClass && !type.IsAbstract && type != typeof(string) && !typeof(Delegate).IsAssignableFrom(type);
            }

            // Uses the public constructor with the most parameters that can all be resolved.
            private object Construct(Type type)
            {
                ConstructorInfo constructor = type.GetConstructors()
                    .OrderByDescending(c => c.GetParameters().Length)
                    .FirstOrDefault(c => c.GetParameters().All(p => CanResolve(p.ParameterType)));
                if (constructor == null)
                {
                    throw new InvalidOperationException("No constructor of " + type.FullName + " can be satisfied");
                }

                object[] arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
                return constructor.Invoke(arguments);
            }
        }
    }
}
