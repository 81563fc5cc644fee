// Stand-in for Android: the Android.Runtime types of Mono.Android that the app uses.
using System;

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable
    {
    }

    /// <summary>Marks an int parameter that Java declares as an enum; no effect here.</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}
