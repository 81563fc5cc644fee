// Stand-in for Android: Android.Provider.MediaStore, as far as the app uses it.
using Android.Content;
using Android.Graphics;

namespace Android.Provider
{
    public sealed class MediaStore
    {
        public sealed class Images
        {
            public sealed class Media
            {
                /// <summary>Decodes the image file the URI names.</summary>
                public static Bitmap GetBitmap(ContentResolver cr, Android.Net.Uri url) =>
                    BitmapFactory.DecodeFile(url.Path) ?? throw new Java.IO.FileNotFoundException(url.ToString());
            }
        }
    }
}
