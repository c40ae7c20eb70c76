/*
 * Stand-in for Il2CppInterop, the bridge between managed plugins and the game's IL2CPP runtime:
 * objects carry a native pointer (here a unique number per object), injected classes must be
 * registered before Unity can add them, and managed delegates are converted for native events.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Il2CppInterop.Runtime.InteropTypes
{
    public class Il2CppObjectBase
    {
        private static long _next;

        protected Il2CppObjectBase() : this(NewPointer())
        {
        }

        public Il2CppObjectBase(IntPtr pointer) => Pointer = pointer;

        public IntPtr Pointer { get; }

        internal static IntPtr NewPointer() => new IntPtr(Interlocked.Increment(ref _next));

        public T TryCast<T>() where T : Il2CppObjectBase => this as T;
    }
}

namespace Il2CppInterop.Runtime.Injection
{
    public static class ClassInjector
    {
        private static readonly HashSet<Type> Registered = new();

        public static void RegisterTypeInIl2Cpp<T>() where T : class => Registered.Add(typeof(T));

        // Types outside the game's assemblies (these stand-ins) are injected ones.
        internal static bool IsKnown(Type type) =>
            type.Assembly == typeof(ClassInjector).Assembly || Registered.Contains(type);
    }
}

namespace Il2CppInterop.Runtime
{
    public static class DelegateSupport
    {
        public static T ConvertDelegate<T>(Delegate @delegate) where T : Delegate =>
            (T)Delegate.CreateDelegate(typeof(T), @delegate.Target, @delegate.Method);
    }
}

namespace Il2CppInterop.Runtime.Attributes
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class HideFromIl2CppAttribute : Attribute
    {
    }
}

namespace Il2CppSystem
{
    public delegate void Action<in T1, in T2>(T1 arg1, T2 arg2);
}
