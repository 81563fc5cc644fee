// Stand-in for Android: the Android.Text (and .Style) types that the app uses.
using System;
using Android.Runtime;

namespace Android.Text
{
    [Flags]
    public enum SpanTypes
    {
    }

    /// <summary>Text with spans; the spans only style it, so the stand-in keeps the text.</summary>
    public class SpannableString : Java.Lang.Object, Java.Lang.ICharSequence
    {
        readonly string text;

        public SpannableString(string source)
        {
            text = source ?? "";
        }

        public void SetSpan(Java.Lang.Object what, int start, int end, [GeneratedEnum] SpanTypes flags)
        {
        }

        public override string ToString() => text;
    }

    public class TextChangedEventArgs : EventArgs
    {
        internal TextChangedEventArgs()
        {
        }
    }
}

namespace Android.Text.Style
{
    public class UnderlineSpan : Java.Lang.Object
    {
    }
}
