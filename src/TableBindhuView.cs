/*
 * Draws the BindhuViewModel data as a grid. A header row and a footer row carry the degree labels
 * 1° to 30°. Between them is one row per sign, Sizes[z] lines tall, with the sign's icon at both
 * ends and each degree column listing its aspect icons followed by a planet icon or house name.
 * The grid unit is StaticAstroData.Size plus Thickness. The view reads the static Sizes and
 * DictList directly, so a BindhuViewModel must be built before it draws.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using System.Linq;

namespace AstrologicalChartsPro
{
    public class TableBindhuView : View
    {
        float size;
        Paint paint = new Paint(PaintFlags.AntiAlias);
        Paint paintHouse = new Paint(PaintFlags.AntiAlias);

        public TableBindhuView(Context context) : base(context)
        {
            Initialize();
        }
        public TableBindhuView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public TableBindhuView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        void Initialize()
        {
            SetBackgroundColor(StaticAstroData.Background);
            paint.Color = Color.Black;
            paint.TextSize = StaticAstroData.Size;
            paint.StrokeWidth = StaticAstroData.Thickness;

            paintHouse.Color = Color.Black;
            // House names are drawn at two thirds of the text size; with integer division, a Size
            // of 25 gives 16.
            paintHouse.TextSize = (2 * StaticAstroData.Size) / 3;

            // One grid unit is an icon size plus the line thickness. Each degree column is two
            // units wide, leaving room for an aspect icon and a planet icon side by side.
            size = StaticAstroData.Size + StaticAstroData.Thickness;
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            float yLine = size;
            // Width is 62 units: one for the left sign icon, 30 columns of two units, and one for
            // the right sign icon drawn at x55 = 61 units.
            float xEnd = size * 62;
            canvas.DrawLine(0, yLine, xEnd, yLine, paint);
            for (int i = 0; i < 12; i++)
            {
                // Row lines accumulate the row heights; with size 20 and Sizes[0] = 3, the first
                // sign row ends at 20 + 60 = 80.
                yLine += size * BindhuViewModel.Sizes[i];
                canvas.DrawLine(0, yLine, xEnd, yLine, paint);
            }

            // Total height is the header and footer units plus every sign row.
            float yEnd = (2 * size) + (size * BindhuViewModel.Sizes.Sum());
            canvas.DrawLine(size, 0, size, yEnd, paint);

            for (int i = 1; i <= 30; i++)
            {
                // Right border of column i; i = 1..30 gives lines at 3, 5, ... 61 units.
                float x = size + (2 * i * size);
                canvas.DrawLine(x, 0, x, yEnd, paint);
            }

            for (int i = 1; i <= 30; i++)
            {
                string str = i.ToString();
                string result = str + "°";
                // Centres the label in column i. The column middle is size + 2(i-1)size + size,
                // moved left by a quarter unit per digit; for i = 10 and size 20 that is 400 - 10
                // = 390.
                float xEnd1 = size + (2 * (i - 1) * size) + size - (str.Length * size / 4);
                canvas.DrawText(result, xEnd1, StaticAstroData.Size, paint);
                // The same labels go into the footer row, which starts one unit above yEnd.
                canvas.DrawText(result, xEnd1, yEnd - size + StaticAstroData.Size, paint);
            }

            // j starts at -2 so the first sign row stays at y = size, just below the header. Each
            // later row moves down by the previous sign's Sizes entry, taken by position in
            // DictList's enumeration.
            int j = -2;
            float y = size;
            float x55 = size * 61;
            int cellSizeImg = (int)size;

            foreach (var ditem in BindhuViewModel.DictList)
            {
                j++;
                if (j >= 0)
                {
                    y += BindhuViewModel.Sizes[j] * size;
                }

                int i = -1;
                // Sign icons are decoded and scaled on each draw and released right after, as are
                // the per-line bitmaps below.
                Bitmap result = BitmapFactory.DecodeResource(Android.App.Application.Context.Resources, ditem.Key.ResourceId);
                Bitmap resultImg = Bitmap.CreateScaledBitmap(result, cellSizeImg, cellSizeImg, false);
                canvas.DrawBitmap(resultImg, (float)0, y, null);
                canvas.DrawBitmap(resultImg, x55, y, null);

                resultImg.Dispose();
                result.Dispose();

                foreach (var litem in ditem.Value)
                {
                    i++;
                    float xline = size + (2 * i * size);

                    int k = -1;
                    foreach (var bitem in litem.BindhuLines)
                    {
                        k++;
                        // Line k of a cell sits k units below the row top, inset by the thickness.
                        float yItem = y + (k * size) + StaticAstroData.Thickness;
                        float xItem = xline + StaticAstroData.Thickness;

                        Bitmap a1 = Bitmap.CreateScaledBitmap(bitem.AspectRes, StaticAstroData.Size, StaticAstroData.Size, false);
                        canvas.DrawBitmap(a1, xItem, yItem, null);
                        a1.Dispose();
                        // An empty HouseName means the line came from a sky object, so its planet
                        // bitmap goes one unit right of the aspect icon. Otherwise the house name
                        // is drawn as text, with its baseline one Size below the line top.
                        if (string.IsNullOrEmpty(bitem.HouseName))
                        {
                            float xItem2 = xItem + size;
                            Bitmap p1 = Bitmap.CreateScaledBitmap(bitem.PlanetRes, StaticAstroData.Size, StaticAstroData.Size, false);
                            canvas.DrawBitmap(p1, xItem2, yItem, null);
                            p1.Dispose();
                        }
                        else
                        {
                            float xItem2 = xItem + StaticAstroData.Size;
                            float yItem2 = y + (k * size) + StaticAstroData.Size;

                            canvas.DrawText(bitem.HouseName, xItem2, yItem2, paintHouse);
                        }
                    }
                }
            }
        }
    }
}
