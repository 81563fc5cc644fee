// Stand-in for Android: the Java.Util types of Mono.Android that the app names.
using System.Globalization;

namespace Java.Util
{
    public abstract class Calendar : Java.Lang.Object
    {
    }

    public class Locale : Java.Lang.Object
    {
        public Locale(string language, string country)
        {
            Language = language;
        }

        internal string Language { get; }

        public static Locale Default { get; set; } = new Locale(CultureInfo.CurrentCulture.TwoLetterISOLanguageName, "");
    }
}
