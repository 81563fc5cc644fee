// Stand-in for Android: the Java.Lang types of Mono.Android that the app uses.
using System;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>Root of the Java-bound classes; here a plain managed class.</summary>
    public class Object : IJavaObject, IDisposable
    {
        public void Dispose()
        {
        }

        public static implicit operator Object(int value) => new Integer(value);
    }

    public interface ICharSequence : IJavaObject
    {
    }

    public sealed class Integer : Object
    {
        readonly int value;

        public Integer(int value)
        {
            this.value = value;
        }

        public override string ToString() => value.ToString();

        public static explicit operator Integer(int value) => new Integer(value);

        public static explicit operator int(Integer value) => value.value;
    }

    public sealed class Boolean : Object
    {
        public static explicit operator Boolean(bool value) => new Boolean();
    }

    public class IllegalArgumentException : System.Exception
    {
        public IllegalArgumentException(string message) : base(message)
        {
        }
    }
}
