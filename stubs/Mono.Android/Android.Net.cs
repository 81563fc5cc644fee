// Stand-in for Android: Android.Net.Uri, as far as the app uses it.
namespace Android.Net
{
    public abstract class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString) => new StringUri(uriString);

        public static Uri FromFile(Java.IO.File file) => new StringUri("file://" + file.Path);

        /// <summary>The decoded path part.</summary>
        internal string Path
        {
            get
            {
                int scheme = text.IndexOf("://");
                string rest = scheme < 0 ? text : text.Substring(scheme + 3);
                int slash = scheme < 0 ? 0 : rest.IndexOf('/');
                // Any query or fragment stays in the path, and text without "://" gives the whole
                // text. Android's getPath drops the query and fragment and gives null for an
                // opaque URI.
                return slash < 0 ? "" : System.Uri.UnescapeDataString(rest.Substring(slash));
            }
        }

        public string LastPathSegment
        {
            get
            {
                var segments = Path.TrimEnd('/').Split('/');
                return segments.Length == 0 || segments[^1] == "" ? null : segments[^1];
            }
        }

        public override string ToString() => text;

        sealed class StringUri : Uri
        {
            public StringUri(string text) : base(text)
            {
            }
        }
    }
}
