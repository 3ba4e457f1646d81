// Stands in for MvvmCross 3's Cirrious.CrossCore.Mvx: the IoC container (singletons, types, constructor injection) and its trace.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Cirrious.CrossCore
{
    public static class Mvx
    {
        private static readonly Dictionary<Type, Func<object>> Registry = new Dictionary<Type, Func<object>>();

        public static void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class => Register(typeof(TInterface), () => instance);

        public static void RegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class
        {
            var lazy = new Lazy<TInterface>(constructor);
            Register(typeof(TInterface), () => lazy.Value);
        }

        public static void RegisterType<TInterface, TType>() where TType : class, TInterface => Register(typeof(TInterface), () => IocConstruct(typeof(TType)));

        public static void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface =>
            RegisterSingleton<TInterface>(() => (TInterface)IocConstruct(typeof(TType)));

        public static void ConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface =>
            RegisterSingleton<TInterface>((TInterface)IocConstruct(typeof(TType)));

        public static T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public static object Resolve(Type type)
        {
            Func<object> factory;
            lock (Registry)
                if (!Registry.TryGetValue(type, out factory)) throw new InvalidOperationException("Mvx: nothing registered for " + type.FullName);
            return factory();
        }

        public static bool CanResolve<T>() where T : class => CanResolve(typeof(T));

        public static bool CanResolve(Type type) { lock (Registry) return Registry.ContainsKey(type); }

        public static bool TryResolve<T>(out T resolved) where T : class
        {
            resolved = CanResolve<T>() ? Resolve<T>() : null;
            return resolved != null;
        }

        public static T IocConstruct<T>() where T : class => (T)IocConstruct(typeof(T));

        // the constructor with the most parameters that are all registered gets them resolved
        public static object IocConstruct(Type type)
        {
            // MvvmCross 3 takes the first public constructor rather than the longest one whose
            // parameters are all registered, so a type that builds here may fail there.
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => CanResolve(p.ParameterType)))
                ?? throw new InvalidOperationException("Mvx: no constructor of " + type.FullName + " whose parameters are all registered");
            return constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
        }

        // forgets every registration, so that a test can start a fresh app in the same process
        public static void ClearAll() { lock (Registry) Registry.Clear(); }

        public static void Error(string format, params object[] args) => Trace.WriteLine("mvx:Error: " + string.Format(format, args));

        private static void Register(Type type, Func<object> factory) { lock (Registry) Registry[type] = factory; }
    }
}
