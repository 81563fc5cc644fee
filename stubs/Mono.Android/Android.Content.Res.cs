// Stand-in for Android: the Android.Content.Res types that the app uses. Strings come from the
// app's Resources/values/strings.xml, assets from the built Assets/ folder.
using System.IO;
using Android.Util;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public DisplayMetrics DisplayMetrics => Host.Metrics;

        public Configuration Configuration { get; } = new Configuration();

        public string GetString(int id) => Host.ResourceString(id);

        /// <summary>A new locale switches the strings to that language's values-LANG folder, where the app has one.</summary>
        public void UpdateConfiguration(Configuration config, DisplayMetrics metrics) => Host.SetLanguage(config.Locale?.Language);

        public class NotFoundException : System.Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }

    public class Configuration : Java.Lang.Object
    {
        public Java.Util.Locale Locale { get; set; }
    }

    public sealed class AssetManager : Java.Lang.Object
    {
        public Stream Open(string fileName)
        {
            var path = Path.Combine(Host.Root, "Assets", fileName);
            if (!File.Exists(path))
                throw new Java.IO.FileNotFoundException(fileName);
            return File.OpenRead(path);
        }
    }
}
