// Stand-in for Android: the Java.Lang types of Mono.Android that the app uses.
using System;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>Root of the Java-bound classes; here a plain managed class.</summary>
    public class Object : IJavaObject, IDisposable
    {
        public IntPtr Handle => IntPtr.Zero;

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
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
        internal readonly bool Value;

        public Boolean(bool value)
        {
            Value = value;
        }

        public override string ToString() => Value ? "true" : "false";

        public static explicit operator Boolean(bool value) => new Boolean(value);
    }

    public class IllegalArgumentException : System.Exception
    {
        public IllegalArgumentException(string message) : base(message)
        {
        }
    }
}
