// Stand-in for Android: the Java.Util, Java.Net and Java.Security types of Mono.Android that the app names.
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
            Country = country;
        }

        public string Language { get; }

        public string Country { get; }

        public static Locale Default { get; set; } = new Locale(CultureInfo.CurrentCulture.TwoLetterISOLanguageName, "");

        public override string ToString() => string.IsNullOrEmpty(Country) ? Language : Language + "_" + Country;
    }
}

namespace Java.Net
{
    // Imported by the app, no member used.
    internal static class Placeholder
    {
    }
}

namespace Java.Security
{
    // Imported by the app, no member used.
    internal static class Placeholder
    {
    }
}
