// Stand-in for Android: the Android.Graphics.Drawables (and .Shapes) types that the app uses.
namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        public void SetBounds(int left, int top, int right, int bottom)
        {
        }

        public virtual void Draw(Canvas canvas)
        {
        }
    }

    public class BitmapDrawable : Drawable
    {
        internal readonly Bitmap Bitmap;

        internal BitmapDrawable(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        /// <summary>
        /// Draws at the origin and ignores SetBounds, unlike Android, which scales the bitmap to
        /// fit its bounds.
        /// </summary>
        public override void Draw(Canvas canvas)
        {
            if (Bitmap != null)
                canvas.DrawBitmap(Bitmap, 0, 0, null);
        }
    }

    public class ShapeDrawable : Drawable
    {
        public ShapeDrawable(Shapes.Shape shape)
        {
        }

        public Paint Paint { get; } = new Paint();
    }
}

namespace Android.Graphics.Drawables.Shapes
{
    public abstract class Shape : Java.Lang.Object
    {
    }

    public class OvalShape : Shape
    {
    }
}
