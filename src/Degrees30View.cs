/*
 * Draws a grid of twelve sign rows by thirty degree columns, with each object's icon placed in the
 * cell of the whole degree its longitude falls in. Degrees30ViewModel does the sorting: building
 * one clears and refills the static Sizes (row heights, in cells) and DictList (each sign's thirty
 * cells). Degrees30View reads only those statics in OnDraw, so a model must be built before the
 * view draws. Each row is as tall as the most crowded degree in that sign, with a minimum of one
 * cell. Degrees30Cell holds one degree's icons and reads its row height back from Sizes by sign
 * index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Graphics;
using Android.Views;

namespace AstrologicalChartsPro
{
    public class Degrees30View : View
    {
        /// <summary>
        /// Edge length of one square grid cell in pixels; every position in OnDraw is a multiple of
        /// it.
        /// </summary>
        float size;
        Paint paintLine = new Paint(PaintFlags.AntiAlias);
        Paint paintDegr = new Paint(PaintFlags.AntiAlias);

        public Degrees30View(Context context) :
            base(context)
        {
            Initialize();
        }

        public Degrees30View(Context context, IAttributeSet attrs) :
            base(context, attrs)
        {
            Initialize();
        }

        public Degrees30View(Context context, IAttributeSet attrs, int defStyle) :
            base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            SetBackgroundColor(StaticAstroData.Background);

            paintDegr.Color = Android.Graphics.Color.Black;
            paintLine.Color = Android.Graphics.Color.LightGray;

            paintLine.StrokeWidth = paintDegr.StrokeWidth = StaticAstroData.Thickness;

            // A cell is one icon plus a Thickness margin on each side. For example, Size 20 and
            // Thickness 2 give 24.
            size = StaticAstroData.Size + 2 * StaticAstroData.Thickness;

            paintDegr.TextSize = size * 4 / 5;
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            // Horizontal lines start below a one-cell header row. Each sign row then adds Sizes[i]
            // cells, so with size 24 and Sizes[0] = 2 the second line sits at y = 72.
            float top = size;
            float width1 = size * 62f;

            canvas.DrawLine(0f, top, width1, top, paintLine);
            for (int i = 0; i < 12; i++)
            {
                top += size * Degrees30ViewModel.Sizes[i];
                canvas.DrawLine(0f, top, width1, top, paintLine);
            }

            // Total height is the header row, all sign rows and a one-cell footer row for the
            // bottom degree numbers.
            float height1 = 2 * size + size * Degrees30ViewModel.Sizes.Sum();
            // The first vertical line closes the left icon column. The next thirty lines fall at
            // (i + 1) * size, the last at 31 * size, where the right icon column starts.
            canvas.DrawLine(size, 0f, size, height1, paintLine);
            for (int i = 1; i <= 30; i++)
            {
                int verticalLine = i;
                float vl = size + verticalLine * size;
                canvas.DrawLine(vl, 0f, vl, height1, paintLine);
            }

            // Text baselines sit inside the header row and, offset by height1 - size, inside the
            // footer row.
            float topDegree = StaticAstroData.Size - StaticAstroData.Thickness;
            float botDegree = height1 - size + StaticAstroData.Size - StaticAstroData.Thickness;

            for (int i = 1; i <= 30; i++)
            {
                string s = i.ToString();
                // Two-digit numbers start just inside the cell. Single digits are shifted a
                // quarter cell so they sit nearer the middle.
                float startX = (s.Length > 1) ? StaticAstroData.Thickness : size/ 4;
                float x = size + (i - 1) * size + startX;

                canvas.DrawText(s, x, topDegree, paintDegr);
                canvas.DrawText(s, x, botDegree, paintDegr);
            }

            // zn starts at -2 so the first sign adds no height and starts right under the header.
            // Each later sign adds the height of the sign before it. For the second sign, zn = 0
            // and drTop = size + Sizes[0] * size. This relies on DictList enumerating signs in the
            // order they were added.
            int zn = -2;
            float drTop = size;
            float drBot = size * 31;

            // Sign icons are scaled to the cell size truncated to whole pixels.
            var sizeZn = (int)size;

            foreach (var zi in Degrees30ViewModel.DictList)
            {
                zn++;

                if (zn >= 0)
                    drTop += Degrees30ViewModel.Sizes[zn] * size;

                int rw = -1;

                // The sign icon is decoded and scaled on every draw. It is drawn in the left
                // column at x = 0 and in the right column at x = 31 * size. Both bitmaps are
                // disposed right after drawing.
                var bm = BitmapFactory.DecodeResource(Android.App.Application.Context.Resources, zi.Key.ResourceId);
                var scaledbm = Bitmap.CreateScaledBitmap(bm, sizeZn, sizeZn, false);
                canvas.DrawBitmap(scaledbm, 0, drTop, null);
                canvas.DrawBitmap(scaledbm, drBot, drTop, null);
                scaledbm.Dispose();
                bm.Dispose();

                // rw counts degrees within the sign, so degree rw is drawn in the column starting
                // at (rw + 1) * size.
                foreach (var day in zi.Value)
                {
                    rw++;
                    float leftX = size + rw * size;

                    int plCn = -1;
                    foreach (var pl in day.PlanetLines)
                    {
                        plCn++;
                        
                        // Icons for the same degree stack downward, one cell each. The Thickness
                        // offset centres the Size-wide icon in its cell.
                        float dayY = drTop + plCn * size + StaticAstroData.Thickness;
                        float dayX = leftX + StaticAstroData.Thickness;

                        // Only the scaled copy is disposed. The cell's own bitmap stays in
                        // PlanetLines for the next draw.
                        var pb = Bitmap.CreateScaledBitmap(pl, StaticAstroData.Size, StaticAstroData.Size, false);

                        canvas.DrawBitmap(pb, dayX, dayY, null);
                        pb.Dispose();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sorts the objects of one chart, or of two charts, into per-degree cells for all twelve signs
    /// and publishes the result through static members.
    /// </summary>
    public class Degrees30ViewModel
    {
        List<Degrees30Cell> list1 = new List<Degrees30Cell>();
        List<Degrees30Cell> list2 = new List<Degrees30Cell>();
        List<Degrees30Cell> list3 = new List<Degrees30Cell>();
        List<Degrees30Cell> list4 = new List<Degrees30Cell>();
        List<Degrees30Cell> list5 = new List<Degrees30Cell>();
        List<Degrees30Cell> list6 = new List<Degrees30Cell>();
        List<Degrees30Cell> list7 = new List<Degrees30Cell>();
        List<Degrees30Cell> list8 = new List<Degrees30Cell>();
        List<Degrees30Cell> list9 = new List<Degrees30Cell>();
        List<Degrees30Cell> list10 = new List<Degrees30Cell>();
        List<Degrees30Cell> list11 = new List<Degrees30Cell>();
        List<Degrees30Cell> list12 = new List<Degrees30Cell>();

        /// <summary>
        /// Clearing first lets the model be rebuilt. FillData appends to Sizes and adds to
        /// DictList, so the calls must run in sign order 0 to 11 for Sizes[z] to match sign z and
        /// for DictList.Add not to meet a duplicate key.
        /// </summary>
        public Degrees30ViewModel()
        {
            Degrees30ViewModel.Sizes.Clear();
            dictList.Clear();
            var skyObj1 = SkyInstanceNameValue.ListInstanceUse;
            IEnumerable<SkyInstanceNameValue> skyObj2 = null;
            // A second set of objects is loaded only for dual charts or when ChartTypes is 14.
            // Otherwise skyObj2 stays null and only the first set is used.
            if(StaticAstroData.IsDualChart || StaticAstroData.ChartTypes == 14)
                skyObj2 = SkyInstanceNameValue2.ListInstanceUse2;

            FillData(list1,0,skyObj1, skyObj2);
            FillData(list2,1,skyObj1, skyObj2);
            FillData(list3,2,skyObj1, skyObj2);
            FillData(list4,3,skyObj1, skyObj2);
            FillData(list5,4,skyObj1, skyObj2);
            FillData(list6,5,skyObj1, skyObj2);
            FillData(list7,6,skyObj1, skyObj2);
            FillData(list8,7,skyObj1, skyObj2);
            FillData(list9,8,skyObj1, skyObj2);
            FillData(list10,9,skyObj1, skyObj2);
            FillData(list11,10,skyObj1, skyObj2);
            FillData(list12,11,skyObj1, skyObj2);
        }
        public List<Degrees30Cell> List1 { get { return list1; } }
        public List<Degrees30Cell> List2 { get { return list2; } }
        public List<Degrees30Cell> List3 { get { return list3; } }
        public List<Degrees30Cell> List4 { get { return list4; } }
        public List<Degrees30Cell> List5 { get { return list5; } }
        public List<Degrees30Cell> List6 { get { return list6; } }
        public List<Degrees30Cell> List7 { get { return list7; } }
        public List<Degrees30Cell> List8 { get { return list8; } }
        public List<Degrees30Cell> List9 { get { return list9; } }
        public List<Degrees30Cell> List10 { get { return list10; } }
        public List<Degrees30Cell> List11 { get { return list11; } }
        public List<Degrees30Cell> List12  { get { return list12; } }
        /// <summary>
        /// Row height of each sign in cells, indexed by sign number; each value is at least 1.
        /// </summary>
        public static List<int> Sizes = new List<int>();        

        /// <summary>
        /// Static and shared: the view reads it while drawing, and each new model clears and
        /// refills it.
        /// </summary>
        static Dictionary<Zodiac, List<Degrees30Cell>> dictList = new Dictionary<Zodiac, List<Degrees30Cell>>();
        public static Dictionary<Zodiac, List<Degrees30Cell>> DictList { get { return dictList; } }

        
        /// <summary>
        /// Builds thirty cells for sign z, covering absolute degrees z * 30 to z * 30 + 29. For
        /// example, with z = 2 a value of 75.9 floors to 75 and lands in cell i = 15. Values
        /// outside 0 to 359 match no cell.
        /// </summary>
        public void FillData(List<Degrees30Cell> list, int z, IEnumerable<SkyInstanceNameValue> skyObj, IEnumerable<SkyInstanceNameValue> skyObj2)
        {
            int begin = z * 30;
            // For ChartTypes below 2 only one set is placed: the second set if present, otherwise
            // the first. Both use GetBitmap.
            if (StaticAstroData.ChartTypes < 2)
            {
                for (int i = 0; i < 30; i++)
                {
                    Degrees30Cell day = new Degrees30Cell(z);

                    int dgr = begin + i;

                    if (skyObj2 == null)
                    {
                        foreach (var snv in skyObj)
                        {
                            if ((int)Math.Floor(snv.Value) ==  dgr)
                            {
                                day.PlanetLines.Add(snv.Instance.GetBitmap());
                            }
                        }
                    }
                    else
                    {
                        foreach (var snv in skyObj2)
                        {
                            if ((int)Math.Floor(snv.Value) == dgr)
                            {
                                day.PlanetLines.Add(snv.Instance.GetBitmap());
                            }
                        }
                    }

                    list.Add(day);
                }
            }
            else
            {
                // For other chart types both sets go into the same cell. Second-chart objects use
                // GetBitmap2, so the two charts show different icons.
                for (int i = 0; i < 30; i++)
                {
                    Degrees30Cell day = new Degrees30Cell(z);

                    int dgr = begin + i;

                    foreach (var snv in skyObj)
                    {
                        if ((int)Math.Floor(snv.Value) == dgr)
                        {
                            day.PlanetLines.Add(snv.Instance.GetBitmap());
                        }
                    }

                    if(skyObj2 != null)
                    foreach (var snv in skyObj2)
                    {
                        if ((int)Math.Floor(snv.Value) == dgr)
                        {
                            day.PlanetLines.Add(snv.Instance.GetBitmap2());
                        }
                    }

                    list.Add(day);
                }
            }

            // The list always has thirty cells, so Max has input. An empty sign still gets a
            // one-cell row.
            var maxSize = list.Max(b => b.PlanetLines.Count);
            if (maxSize == 0)
                maxSize++;

            Degrees30ViewModel.Sizes.Add(maxSize);
            DictList.Add(Zodiac.zodiacs[z], list);           
        }
    }

    /// <summary>
    /// One degree of one sign; i is the sign index used to look up the row height.
    /// </summary>
    public class Degrees30Cell
    {
        int i;
        List<Bitmap> planetLines = new List<Bitmap>();
        public Degrees30Cell(int n)
        {
            i = n;
        }

        public List<Bitmap> PlanetLines { get { return planetLines; } }
        public int Size { get { return Degrees30ViewModel.Sizes[i]; } }
    }
}
