/*
 * Draws a circular astrological chart on a custom view: rings, sign divisions and glyphs, house
 * cusps and numbers, planet glyphs and aspect lines, for one chart or two charts on one wheel. The
 * geometry is fixed at construction. SetDisplayInfo takes the screen's pixel size and derives the
 * centre, the ring radii and a base unit from it, and Initialize then sets the paints from those
 * values and from SettingsDataContext. Each OnDraw paints the sign band and then calls DrawChart.
 * DrawChart chooses the reference longitude asc, draws the wheel, and hands off to MovePlanets2
 * for the second chart's outer ring and MovePlanets for the first chart and the aspects. Positions
 * come from turning a longitude relative to asc into screen coordinates, with the static sign zm
 * setting the direction. Chart, house and settings data are all read from shared static stores.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Util;
using Android.Views;
using System;
using System.Collections.Generic;

namespace AstrologicalChartsPro
{
    public class ZodiacCircleView : View
    {
        /// <summary>
        /// This is the direction sign, +1 or -1. It is static, so all instances share it, and every
        /// constructor resets it from the ByClock setting. It scales both the angle and the radius.
        /// With zm = -1 the asc longitude sits at the left edge and longitudes grow
        /// counterclockwise on screen. With zm = 1 it sits at the right edge and longitudes grow
        /// clockwise.
        /// </summary>
        public static int zm = -1;

        /// <summary>
        /// These are ring radii in pixels. r1, r2 and r3 are halves of radius1 to radius3, which
        /// hold diameters. r4 is 2% past r3, r5 and r6 are half a unit inside and outside r3, and
        /// r7 is 1.25 units outside r3. For a 1080x1920 screen: r3 540, r2 492, r1 289.2, r4 550.8,
        /// r5 516, r6 564, r7 600.
        /// </summary>
        protected float r1, r2, r3, r4, r5, r6, r7;
        /// <summary>
        /// This is the base unit in pixels and always equals size. It drives text size, ring
        /// spacing and the step that pushes overlapping planet glyphs apart.
        /// </summary>
        protected float incr;
        protected float radius1, radius2, radius3;
        protected float centerX, centerY, radiusZod;
        /// <summary>
        /// These are the planet glyph rings. orbita serves the first chart just outside r1, and
        /// orbita2 sits three units further out for the second chart: 324 and 468 in the 1080x1920
        /// example.
        /// </summary>
        protected float orbita, orbita2;

        /// <summary>
        /// Two glyphs collide when they are closer than dx horizontally and dy vertically. An
        /// offset that has reached maxIncr is not raised any further.
        /// </summary>
        protected float maxIncr;
        protected float dx, dy;
        /// <summary>
        /// This is the length of the 5-degree ticks and half the length of the planet marks on the
        /// rings. It is a fifth of the sign band width, so 9.6 px when the band is 48.
        /// </summary>
        protected float strix;
        protected float textInterval;

        protected EphemeridesMidle eph, eph2;
        protected HomesBase hb, hb2;

        /// <summary>
        /// This is the longitude in degrees drawn at the start side of the wheel. DrawChart sets it
        /// at the beginning of each draw.
        /// </summary>
        protected double asc;

        protected bool horizontal;

        /// <summary>
        /// This is the FromOvna setting, re-read on each draw. A value of 0 or less anchors the
        /// wheel at the house ascendant. A value n above 0 anchors it at (n - 1) * 30 degrees.
        /// </summary>
        protected int fromOvna;
        protected int width, height;

        protected int size;
        /// <summary>
        /// This is the ZodLines setting, static and so shared by all instances. Below 2, the sign
        /// band and the inner zone get separate boundary segments. From 2 upward, one line spans r1
        /// to r3.
        /// </summary>
        protected static int zodLines;

        /// <summary>
        /// This is the degrees-to-radians factor.
        /// </summary>
        protected static double toPi = Math.PI / 180;

        protected Paint paint = new Paint();
        protected Paint paint2 = new Paint();
        protected Paint paintWhite = new Paint();
        protected Paint paintGray = new Paint();

        // PAINT PERIMETR/HOUSES
        protected Paint housePaint = new Paint(PaintFlags.AntiAlias);
        protected Paint housePaint2 = new Paint(PaintFlags.AntiAlias);

        // LINES UNDER ZODIAC
        protected Paint strixPaint = new Paint();
        protected Paint ovalPaint = new Paint();
        protected Paint textPaint = new Paint(PaintFlags.AntiAlias);
        protected Paint textPaint2 = new Paint(PaintFlags.AntiAlias);
        protected Paint textPaint0 = new Paint(PaintFlags.AntiAlias);
        protected Paint textPaint02 = new Paint(PaintFlags.AntiAlias);

        protected Paint textPaintRr = new Paint(PaintFlags.AntiAlias);

        protected Paint textPaintRr2 = new Paint(PaintFlags.AntiAlias);

        /// <summary>
        /// These are the glyphs already placed in the ring being drawn, together with their
        /// offsets. The list is cleared at the start of each ring pass and is read by
        /// CheckOrbitsPlanet.
        /// </summary>
        protected List<RadiusPoint> points = new List<RadiusPoint>();

        public ZodiacCircleView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        public ZodiacCircleView(Context context)
            : base(context)
        {
            Initialize();
        }

        public ZodiacCircleView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // FON
            SetBackgroundColor(StaticAstroData.ThemeBackground);

            // The chart and house objects are taken from StaticAstroData once, and this view keeps
            // those references for its lifetime.
            hb = StaticAstroData.Hb;
            hb2 = StaticAstroData.Hb2;
            eph = StaticAstroData.Eph;
            eph2 = StaticAstroData.Eph2;

            // This must run before the paint setup below, which reads incr, size, r2, r3 and the
            // stroke width it sets.
            SetDisplayInfo();

            StaticAstroData.Size = size;

            // PAINTS
            // BLACK CIRCLE
            paint.SetStyle(Paint.Style.Stroke);
            paint.Color = Color.Black;

            // BLUE CIRCLE
            paint2.SetStyle(Paint.Style.Stroke);
            paint2.Color = Color.Blue;

            // BACKGROUND DARK
            paintGray.SetStyle(Paint.Style.Stroke);
            paintGray.Color = Color.LightGray;

            paintWhite.SetStyle(Paint.Style.Fill);
            paintWhite.Color = StaticAstroData.Background;

            // ZODIAC
            zodLines = Convert.ToInt32(SettingsDataContext.Sdc["ZodLines"]);

            // House line colors are entries of ColorAdapter.Colors, indexed by each chart's stored
            // color setting.
            housePaint.Color = ColorAdapter.Colors[Convert.ToInt32(SettingsDataContext.Sdc["HousesColor"])];
            housePaint2.Color = ColorAdapter.Colors[Convert.ToInt32(SettingsDataContext.Sdc["HousesColor2"])];
            housePaint.TextSize = housePaint2.TextSize = incr * 0.9f;

            // STRIX
            strixPaint.SetStyle(Paint.Style.Stroke);
            strixPaint.Color = Color.Black;

            // TRANSIT
            ovalPaint.SetStyle(Paint.Style.Stroke);
            // The stroke width equals size, which is exactly the sign band width r3 - r2. (radius3
            // - radius2 is 2 * incr, and the r values are halves.) So a circle stroked at
            // radiusZod fills that band.
            ovalPaint.StrokeWidth = (float)size;

            // OTHER
            paint2.StrokeWidth = paint.StrokeWidth;
            strixPaint.StrokeWidth = paintGray.StrokeWidth = paint.StrokeWidth;

            // This is the middle of the sign band, where the band fill and the sign glyphs are
            // centred: 516 when r3 is 540 and r2 is 492.
            radiusZod = (r3 + r2) / 2;

            // PAINTS TEXT

            // HOUSES
            textPaint.Color = Color.Black;
            textPaint2.Color = Color.Blue;

            textPaint0.Color = Color.White;
            textPaint02.Color = Color.Gray;

            // TRANSIT
            textPaintRr.Color = Color.Red;
            textPaintRr2.Color = Color.DarkOrange;
            textPaintRr.TextSize = textPaintRr2.TextSize = size * 0.6f;

            // For incr 48 this gives maxIncr 144, dx 43.2 and dy 48.
            maxIncr = 3 * incr;
            dx = 9 * incr / 10;
            dy = incr;
            // BY CLOCK - 1 BY ARROWS - -1
            if (Convert.ToBoolean(SettingsDataContext.Sdc["ByClock"]))
            {
                zm = 1; // 1
            }
            else
            {
                zm = -1; //-1
            }
        }

        /// <summary>
        /// Sizes come from the screen's pixel dimensions, not from the bounds the view is laid out
        /// with.
        /// </summary>
        protected virtual void SetDisplayInfo()
        {
            DisplayMetrics displayMetrics = this.Resources.DisplayMetrics;
            this.width = displayMetrics.WidthPixels;
            this.height = displayMetrics.HeightPixels;
            this.horizontal = this.width > this.height;

            // The shorter screen side becomes the outer diameter. It also selects the size tier
            // below: a 1080-pixel short side gives 3 px lines and a 48 px unit, and anything under
            // 480 gets 4/3 px lines with a unit of 16 or 12.
            int min = Math.Min(displayMetrics.WidthPixels, displayMetrics.HeightPixels);
            radius3 = min;
            // The centre sits in the middle of the short side and is pushed slightly along the
            // long side, more on long screens. 1920x1080 landscape gives ratio 1.05, centerY 540
            // and centerX 567. 1080x1920 portrait gives 1.10, centerX 540 and centerY 594.
            if (horizontal)
            {
                // SCREEN RATIO
                float ratio = (float)displayMetrics.WidthPixels / (float)displayMetrics.HeightPixels > 1.5f ? 1.05f : 1.02f;

                centerY = height / 2f;
                centerX = centerY * ratio;
            }
            else
            {
                // SCREEN RATIO
                float ratio = (float)displayMetrics.HeightPixels / (float)displayMetrics.WidthPixels > 1.5f ? 1.10f : 1.02f;

                centerX = width / 2f;
                centerY = centerX * ratio;
            }

            // TEXT SIZE INTERVAL AND TEXT SIZE
            if (min >= 2160) // 3840x2160 Huawei Mate10
            {
                // The tier sets the line thickness, also stored in StaticAstroData.Thickness,
                // together with the unit.
                paint.StrokeWidth = StaticAstroData.Thickness = 6;
                this.incr = this.size = 96;
            }
            else if (min >= 1600) // NEXUS KVR 2560x1600  - Huawei Honor 10
            {
                paint.StrokeWidth = StaticAstroData.Thickness = 4;
                this.incr = this.size = 72;
            }
            else if (min >= 1440) // 2960x1440 - Huawei Honor 10
            {
                paint.StrokeWidth = StaticAstroData.Thickness = 4;
                this.incr = this.size = 64;
            }
            else if (min >= 1080) // xxx 1920x1080 - Kemarin O11
            {
                paint.StrokeWidth = StaticAstroData.Thickness = 3;
                this.incr = this.size = 48;
            }
            else if (min >= 800) // NEXUS TABLET XL 1280x800
            {
                paint.StrokeWidth = StaticAstroData.Thickness = 2;
                this.incr = this.size = 36;
            }
            else if (min >= 720) // xxx 1280x720 
            {
                paint.StrokeWidth = StaticAstroData.Thickness = 2;
                this.incr = this.size = 32;
            }
            else if (min >= 600) // x 1185x600 - OnePlus 3T
            {
                paint.StrokeWidth = StaticAstroData.Thickness = 2;
                this.incr = this.size = 28;
            }
            else if (min >= 540)
            {
                paint.StrokeWidth = StaticAstroData.Thickness = 2;
                this.incr = this.size = 24;
            }
            else if (min >= 480) // 854x480
            {
                paint.StrokeWidth = StaticAstroData.Thickness = 2;
                this.incr = this.size = 22;
            }
            else
            {
                paint.StrokeWidth = StaticAstroData.Thickness = 4f / 3f;
                if (min >= 320)
                {
                    this.incr = this.size = 16;
                }
                else
                {
                    this.incr = this.size = 12;
                }
            }

            // All four house text paints get 90% of the unit, so 43.2 px for a unit of 48.
            textPaint0.TextSize = textPaint02.TextSize = textPaint.TextSize = textPaint2.TextSize = this.incr * 0.9f;

            this.textInterval = incr;

            // The sign band takes 2 units of diameter. The zone inside it takes 8 units plus 2% of
            // the outer diameter. For 1080 and unit 48, the diameters are 1080, 984 and 578.4.
            this.radius2 = radius3 - 2 * this.incr;
            this.radius1 = radius2 - this.incr * 8 - 0.02f * radius3;

            this.r3 = radius3 / 2;
            this.r2 = radius2 / 2;
            this.r1 = radius1 / 2;

            this.r4 = r3 * 1.02f;

            float half = this.incr / 2;
            this.r5 = this.r3 - half;
            this.r6 = this.r3 + half;
            this.r7 = this.r3 + this.incr * 1.25f;

            // orbita sits half a unit plus 1% of the outer diameter outside r1.
            this.orbita = this.r1 + half + 0.01f * radius3;
            this.orbita2 = this.orbita + 3 * this.incr;

            this.strix = (r3 - r2) * 0.2f;
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            // The band color is reset on every draw from the tablet flag. The band is painted
            // before DrawChart, so everything else lands on top of it.
            if (StaticAstroData.IsTablet)
            {
                ovalPaint.Color = Color.ParseColor("#ffeeeeee");
            }
            else
            {
                ovalPaint.Color = Color.LightGray;
            }

            // RADIUS ZODIAC
            ShapeDrawable oval = new ShapeDrawable(new OvalShape());
            oval.Paint.Set(ovalPaint);
            // The bounds are the square around the centre with half-side radiusZod, converted to
            // whole pixels.
            oval.SetBounds(Convert.ToInt32(centerX - radiusZod), Convert.ToInt32(centerY - radiusZod), Convert.ToInt32(centerX + radiusZod), Convert.ToInt32(centerY + radiusZod));
            oval.Draw(canvas);

            DrawChart(canvas);
        }

        protected void DrawZodCircle(Canvas canvas)
        {
            // In dark mode the disc inside r2 is filled with the Background color before any line
            // is drawn, so lines and glyphs appear over it.
            if (StaticAstroData.IsDarkMode)
            {
                canvas.DrawCircle(centerX, centerY, r2, paintWhite);
            }
            // On tablets with zodLines below 2 the three rings are light gray. Otherwise they use
            // the black paint.
            if (zodLines < 2 && StaticAstroData.IsTablet)
            {
                canvas.DrawCircle(centerX, centerY, r1, paintGray);
                canvas.DrawCircle(centerX, centerY, r2, paintGray);
                canvas.DrawCircle(centerX, centerY, r3, paintGray);
            }
            else
            {
                canvas.DrawCircle(centerX, centerY, r1, paint);
                canvas.DrawCircle(centerX, centerY, r2, paint);
                canvas.DrawCircle(centerX, centerY, r3, paint);
            }

            // j runs from 1 to 5, giving a tick every 5 degrees inside each 30-degree sign. No
            // tick falls on a boundary, since DrawLineZod draws those. That makes 60 ticks in all.
            for (int i = 0; i < 12; i++)
            {
                for (int j = 1; j < 6; j++)
                {
                    DrawLineShtrixs(30 * i + j * 5 + asc, canvas);
                }
            }

            // The angles asc + 30 * i form the same set as asc - 30 * i. So these boundaries match
            // the asc-minus-longitude mapping used for planets and houses.
            for (int i = 0; i < 12; i++)
            {
                DrawLineZod(30 * i + asc, canvas);
            }

            // The glyph size is 90% of size, rounded: 43 for a size of 48.
            int sym_size = (int)Math.Round(size * 0.9f);
            foreach (var obj in Zodiac.zodiacs)
            {
                // Each glyph gets the angle that a longitude of obj.Angle + 15 receives in the
                // asc-minus-longitude mapping.
                DrawImgZod(-obj.Angle - 15 + asc, obj, canvas, sym_size);
            }
        }

        protected void DrawChart(Canvas canvas)
        {
            fromOvna = Convert.ToInt32(SettingsDataContext.Sdc["FromOvna"]);
            // A fromOvna of 1 puts 0 degrees at the start side, and 4 puts 90 degrees there.
            if (fromOvna > 0)
            {
                this.asc = (fromOvna - 1) * 30;
            }
            else
            {
                this.asc = hb.HousesGroup.Asc;
            }
            DrawZodCircle(canvas);
            // The second chart is drawn first, so the first chart's houses, glyphs and the aspect
            // lines are painted over it. Each pass clears points, so glyphs are kept apart only
            // within their own ring.
            if (StaticAstroData.IsDualChart || StaticAstroData.ChartTypes == 14)
            {
                MovePlanets2(canvas);
                MovePlanets(canvas);
            }
            else
            {
                MovePlanets(canvas);
            }
        }

        protected void DrawLineZod(double angle, Canvas canvas)
        {
            // Both the angle and the radius are scaled by zm. For zm = -1, angle 0 lands at the
            // left edge and 90 at the top. For zm = 1, angle 0 lands at the right edge and 90
            // again at the top.
            double a = -angle * toPi * zm;
            float cos = (float)Math.Cos(a), sin = (float)Math.Sin(a);

            float r01, r02;
            float x1 = centerX + zm * r3 * cos, y1 = centerY + zm * r3 * sin;
            // When zodLines is below 2, the boundary covers the sign band r2..r3. A gray inner
            // segment r1..r2 is added only when zodLines is exactly 1.
            if (zodLines < 2)
            {
                r01 = centerX + zm * r2 * cos;
                r02 = centerY + zm * r2 * sin;
                if (zodLines > 0)
                {
                    float x2 = centerX + zm * r1 * cos, y2 = centerY + zm * r1 * sin;
                    canvas.DrawLine(r01, r02, x2, y2, paintGray);
                }
                if (StaticAstroData.IsTablet)
                {
                    canvas.DrawLine(r01, r02, x1, y1, paintGray);
                }
                else
                {
                    canvas.DrawLine(r01, r02, x1, y1, paint);
                }
            }
            else // SIMPLIFIED 
            {
                // When zodLines is 2 or more, one line runs straight from r1 to r3.
                r01 = centerX + zm * r1 * cos;
                r02 = centerY + zm * r1 * sin;
                canvas.DrawLine(r01, r02, x1, y1, paint);
            }
        }

        protected void DrawLineShtrixs(double angle, Canvas canvas)
        {
            double r = -angle * toPi * zm;
            float cos = (float)Math.Cos(r), sin = (float)Math.Sin(r);
            // The tick starts on r2 and runs outward by strix into the sign band.
            float x1 = centerX + zm * (r2 + strix) * cos, x2 = centerX + zm * r2 * cos;
            float y1 = centerY + zm * (r2 + strix) * sin, y2 = centerY + zm * r2 * sin;
            canvas.DrawLine(x1, y1, x2, y2, strixPaint);
        }

        protected void DrawStrix(double sin, double cos, float rad, Paint p, Canvas canvas)
        {
            // The mark has length 2 * strix, centred on rad. Sine and cosine come precomputed from
            // the caller.
            float x1 = (float)(centerX + zm * (rad + strix) * cos), x2 = (float)(centerX + zm * (rad - strix) * cos);
            float y1 = (float)(centerY + zm * (rad + strix) * sin), y2 = (float)(centerY + zm * (rad - strix) * sin);
            canvas.DrawLine(x1, y1, x2, y2, p);
        }

        protected void DrawImgZod(double angle, Zodiac zod, Canvas canvas, int size)
        {
            Bitmap bm = zod.GetBitmap(size);
            double a = -angle * toPi * zm;
            float cos = (float)Math.Cos(a), sin = (float)Math.Sin(a);
            // Half the bitmap size is subtracted so the bitmap's centre, not its corner, sits on
            // radiusZod. Width / 2 is integer division.
            float x1 = centerX + zm * radiusZod * cos - bm.Width / 2;
            float y1 = centerY + zm * radiusZod * sin - bm.Height / 2;

            canvas.DrawBitmap(bm, x1, y1, null);
        }

        protected virtual void MovePlanets(Canvas canvas)
        {
            DrawHouses(canvas);
            points.Clear();
            foreach (SkyInstance si in SkyInstance.ListAllInst)
            {
                // Only bodies enabled for the first chart are drawn. They are taken in ListAllInst
                // order, and that order decides which of two overlapping glyphs gets moved.
                if (si.SettingValue0 != UsingType.NoUse && StaticAstroData.IsUsePlanet(si, false))
                {
                    Bitmap bm = si.GetBitmap(size);
                    float f = si.Value;
                    // The mapping is the same as the wheel's. With zm = -1, a body 90 degrees past
                    // asc lands straight below the centre.
                    double a = zm * (f - asc) * toPi;
                    float cos = (float)Math.Cos(a), sin = (float)Math.Sin(a);

                    // The marks on r1 and r2 stay at the true longitude even when the glyph is
                    // pushed outward.
                    DrawStrix(sin, cos, r1, paint, canvas);
                    DrawStrix(sin, cos, r2, paint, canvas);

                    float x1 = centerX + zm * orbita * cos - bm.Width / 2;
                    float y1 = centerY + zm * orbita * sin - bm.Height / 2;

                    float pl = 0;
                    float pl2 = 0;
                    Point2 newPoint = new Point2(x1, y1);
                    // DRAW 
                    if (points.Count > 0)
                    {
                        // The offset pl is recomputed until it stops changing, with at most three
                        // passes after this first check, and each pass moves the glyph outward
                        // along the same ray to orbita + pl. Example with incr 48: the first glyph
                        // is stored with offset 0. A second glyph within 43.2 px horizontally and
                        // 48 vertically gets pl 48 and is moved out 48 px. The next check returns
                        // 48 again, because 48 is not <= 0, so the loop stops.
                        pl = CheckOrbitsPlanet(newPoint, 0);
                        int k = 0;
                        while (pl != pl2)
                        {
                            k++;
                            newPoint = new Point2(centerX + zm * (orbita + pl) * cos - bm.Width / 2, centerY + zm * (orbita + pl) * sin - bm.Height / 2);
                            pl2 = pl;
                            pl = CheckOrbitsPlanet(newPoint, pl2);
                            if (k > 2)
                            {
                                break;
                            }
                        }
                    }

                    // The final position and offset are stored so that later bodies in this pass
                    // avoid this glyph.
                    points.Add(new RadiusPoint(newPoint, pl));
                    canvas.DrawBitmap(bm, newPoint.X, newPoint.Y, null);

                    // The text from PropertyFuncState with the first chart's ephemeris is drawn in
                    // red, right of and below the glyph. Nothing is drawn when it is null or
                    // empty.
                    string info = si.PropertyFuncState(eph);
                    if (!string.IsNullOrEmpty(info))
                    {
                        canvas.DrawText(info, newPoint.X + 0.8f * size, newPoint.Y + size, textPaintRr);
                    }
                }
            }
            // The aspects are drawn last, over both rings.
            DrawAspects(canvas);
        }

        protected virtual void MovePlanets2(Canvas canvas)
        {
            // House cusps of the second chart are skipped for chart types from 14 upward.
            if (StaticAstroData.ChartTypes < 14)
            {
                DrawHouses2(canvas);
            }

            points.Clear();
            foreach (SkyInstance si in SkyInstance.ListAllInst)
            {
                if (si.SettingValue1 != UsingType.NoUse && StaticAstroData.IsUsePlanet(si, true))
                {
                    // This mirrors MovePlanets for the second chart, using SettingValue1, Value2,
                    // GetBitmap2, the blue marks and the outer ring orbita2.
                    Bitmap bm = si.GetBitmap2(size);
                    float f = si.Value2;
                    double a = zm * (f - asc) * toPi;
                    float cos = (float)Math.Cos(a), sin = (float)Math.Sin(a);

                    DrawStrix(sin, cos, r1, paint2, canvas);
                    DrawStrix(sin, cos, r2, paint2, canvas);

                    float x1 = centerX + zm * orbita2 * cos - bm.Width / 2;
                    float y1 = centerY + zm * orbita2 * sin - bm.Height / 2;

                    float pl = 0;
                    float pl2 = 0;
                    Point2 newPoint = new Point2(x1, y1);
                    // DRAW 
                    if (points.Count > 0)
                    {
                        pl = CheckOrbitsPlanet(newPoint, 0);
                        int k = 0;
                        while (pl != pl2)
                        {
                            k++;
                            // Here the offset is subtracted, so overlapping second-chart glyphs
                            // move inward from orbita2.
                            newPoint = new Point2(centerX + zm * (orbita2 - pl) * cos - bm.Width / 2, centerY + zm * (orbita2 - pl) * sin - bm.Height / 2);
                            pl2 = pl;
                            pl = CheckOrbitsPlanet(newPoint, pl2);
                            if (k > 2)
                            {
                                break;
                            }
                        }
                    }

                    points.Add(new RadiusPoint(newPoint, pl));
                    canvas.DrawBitmap(bm, newPoint.X, newPoint.Y, null);

                    // The label uses the second ephemeris and is drawn in dark orange.
                    string info = si.PropertyFuncState(eph2);
                    if (!string.IsNullOrEmpty(info))
                    {
                        canvas.DrawText(info, newPoint.X + 0.8f * size, newPoint.Y + size, textPaintRr2);
                    }
                }
            }
        }

        protected float CheckOrbitsPlanet(Point2 p, float pl)
        {
            // The offset starts from pl. For each stored glyph that p overlaps, the offset becomes
            // that glyph's Plus + incr, provided the offset is not beyond it and is still below
            // maxIncr. Stored glyphs are visited in insertion order, so one call can step past
            // several neighbours, though p itself is not moved within the call.
            float addPl = pl;
            foreach (var q in points)
            {
                Point2 p2 = q.PointPlus;
                if (Math.Abs(p.X - p2.X) < dx && Math.Abs(p.Y - p2.Y) < dy && addPl <= q.Plus && addPl < maxIncr)
                {
                    addPl = q.Plus + incr;
                }
            }
            return addPl;
        }

        protected void DrawAspects(Canvas canvas)
        {
            // b is true only when aspects between the two charts are selected and two charts are
            // shown. Only the first list receives it.
            bool b = Aspect.AspectsBetween == (int)AspectsBetween.Between && (StaticAstroData.IsDualChart || StaticAstroData.ChartTypes == 14);
            foreach (var q in StaticAstroData.ListAspectInfo)
            {
                // Entries marked Transit, or not flagged for drawing, are skipped. The rest draw
                // themselves inside r1, relative to asc.
                if (q.AspectPart.AspectWork.Active != (int)WorkField.Transit && q.IsUseDraw)
                {
                    q.AspectPart.AspectWork.DrawAspect(canvas, q, fromOvna, asc, centerX, centerY, r1, b);
                }
            }

            foreach (var q in StaticAstroData.ListAspectInfo2)
            {
                if (q.AspectPart.AspectWork.Active != (int)WorkField.Transit && q.IsUseDraw)
                {
                    q.AspectPart.AspectWork.DrawAspect(canvas, q, fromOvna, asc, centerX, centerY, r1, false);
                }
            }
        }

        protected void DrawHouses(Canvas canvas)
        {
            if (Convert.ToBoolean(SettingsDataContext.Sdc["ShowAscMcLines"]))
            {
                // Angles are passed as asc minus the cusp. With fromOvna 0 the ascendant's angle
                // is 0, so its axis is horizontal.
                DrawHouseAsc(asc - hb.HousesGroup.Asc, 1.5f, canvas, housePaint);
                DrawHouseMc(asc - hb.HousesGroup.Mc, 1.5f, canvas, housePaint);
            }
            if (Convert.ToBoolean(SettingsDataContext.Sdc["ShowHouseLines"]))
            {
                for (int i = 0; i < 12; i++)
                {
                    // The cusps run from r1 out to r4, slightly past the outer ring. The numbers
                    // go half a unit outside r3.
                    DrawHouseLine(asc - hb.AllHoses[i], 1, canvas, housePaint);
                }
                if (StaticAstroData.IsDarkMode)
                {
                    DrawHouseInfo(canvas, hb, r6, housePaint, textPaint0);
                }
                else
                {
                    DrawHouseInfo(canvas, hb, r6, housePaint, textPaint);
                }
            }
            if (VertexSetting.Instance.IsUse0)
            {
                DrawHouseLine(asc - hb.HousesGroup.Vx, 1.5f, canvas, paint);
                // DrawHouseLine sets the width from paint.StrokeWidth, so passing paint itself
                // multiplies its own width by 1.5. These resets return it to Thickness, so the Ax
                // line is also 1.5x and the rings and marks do not thicken from frame to frame.
                paint.StrokeWidth = StaticAstroData.Thickness;
                DrawHouseLine(asc - hb.HousesGroup.Ax, 1.5f, canvas, paint);
                paint.StrokeWidth = StaticAstroData.Thickness;
                DrawVertexInfo(canvas, hb.HousesGroup.Vx, r6, housePaint, textPaintRr);
            }
        }

        protected void DrawHouses2(Canvas canvas)
        {
            // This matches DrawHouses for the second chart, with its numbers one ring further out
            // at r7.
            if (Convert.ToBoolean(SettingsDataContext.Sdc["ShowAscMcLines2"]))
            {
                DrawHouseAsc(asc - hb2.HousesGroup.Asc, 1.5f, canvas, housePaint2);
                DrawHouseMc(asc - hb2.HousesGroup.Mc, 1.5f, canvas, housePaint2);
            }
            if (Convert.ToBoolean(SettingsDataContext.Sdc["ShowHouseLines2"]))
            {
                for (int i = 0; i < 12; i++)
                {
                    DrawHouseLine(asc - hb2.AllHoses[i], 1, canvas, housePaint2);
                }
                if (StaticAstroData.IsDarkMode)
                {
                    DrawHouseInfo(canvas, hb2, r7, housePaint2, textPaint02);
                }
                else
                {
                    DrawHouseInfo(canvas, hb2, r7, housePaint2, textPaint2);
                }
            }
            if (VertexSetting.Instance.IsUse1)
            {
                // paint2 needs no reset, because its width is computed from paint, not from
                // itself.
                DrawHouseLine(asc - hb2.HousesGroup.Vx, 1.5f, canvas, paint2);
                DrawHouseLine(asc - hb2.HousesGroup.Ax, 1.5f, canvas, paint2);
                DrawVertexInfo(canvas, hb2.HousesGroup.Vx, r7, housePaint2, textPaintRr2);
            }
        }

        protected virtual void DrawHouseInfo(Canvas canvas, HomesBase houses, float r, Paint paintBright, Paint paintDark)
        {
            for (int i = 0; i < 12; i++)
            {
                double angle1 = houses.AllHoses[i];
                // Each cusp is paired with the next one, and house 12 with house 1, so each number
                // sits between its own two cusps.
                double angle2 = i == 11 ? houses.AllHoses[0] : houses.AllHoses[i + 1];

                DrawHouseNumber(angle1, angle2, i + 1, canvas, r, paintBright);
            }
        }

        protected virtual void DrawVertexInfo(Canvas canvas, double vx, float r, Paint paintPhone, Paint paintTablet)
        {
            // The Vx label uses the same longitude mapping, centring offsets and on-screen
            // clamping as DrawHouseNumber.
            double a = zm * (vx - asc) * toPi;
            float x = (float)(centerX + zm * r * Math.Cos(a) - paintPhone.TextSize / 2);
            float y = (float)(centerY + zm * r * Math.Sin(a) + paintPhone.TextSize / 3);

            if (horizontal)
            {
                if (y < paintPhone.TextSize)
                {
                    y = paintPhone.TextSize;
                }
                else if (y > this.height)
                {
                    y = height;
                }

                if (x < 0)
                {
                    x = 0;
                }
                else if (x > 2 * centerX - paintPhone.TextSize)
                {
                    x = 2 * centerX - paintPhone.TextSize;
                }
            }
            else
            {
                if (x < 0)
                {
                    x = 0;
                }
                else if (x > width - paintPhone.TextSize)
                {
                    x = width - paintPhone.TextSize;
                }
                if (y < paintPhone.TextSize)
                {
                    y = paintPhone.TextSize;
                }
                else if (y > 2 * centerY)
                {
                    y = 2 * centerY;
                }
            }

            canvas.DrawText("Vx", x, y, paintPhone);
        }

        private void DrawHouseNumber(double angle1, double angle2, int number, Canvas canvas, float radius, Paint hp)
        {
            // When a house crosses 0 degrees, the span is taken as angle2 - angle1 + 360. So cusps
            // 350 and 20 give 365, which points the same way as 5.
            double angle = angle1 < angle2 ? (angle1 + angle2) / 2 : (angle1 + (angle2 - angle1 + 360) / 2);
            double a = zm * (angle - asc) * toPi;

            // Shifting x left by half the text size and y down by a third roughly centres the
            // label on its point.
            float x = (float)(centerX + zm * radius * Math.Cos(a) - hp.TextSize / 2);
            float y = (float)(centerY + zm * radius * Math.Sin(a) + hp.TextSize / 3);

            // The label is kept on screen. In landscape, x is limited to 0..2*centerX - text size
            // and y to text size..height. In portrait, x is limited to 0..width - text size and y
            // to text size..2*centerY. y is a baseline, so at least one text size keeps the top
            // visible.
            if (horizontal)
            {
                if (y < hp.TextSize)
                {
                    y = hp.TextSize;
                }
                else if (y > this.height)
                {
                    y = height;
                }

                if (x < 0)
                {
                    x = 0;
                }
                else if (x > 2 * centerX - hp.TextSize)
                {
                    x = 2 * centerX - hp.TextSize;
                }
            }
            else
            {
                if (x < 0)
                {
                    x = 0;
                }
                else if (x > width - hp.TextSize)
                {
                    x = width - hp.TextSize;
                }
                if (y < hp.TextSize)
                {
                    y = hp.TextSize;
                }
                else if (y > 2 * centerY)
                {
                    y = 2 * centerY;
                }
            }

            canvas.DrawText(number.ToString(), x, y, hp);
        }

        protected void DrawHouseLine(double angle, float thickness, Canvas canvas, Paint hp)
        {
            // The width comes from paint's current width, not from hp's own, so repeated calls do
            // not compound for other paints.
            hp.StrokeWidth = paint.StrokeWidth * thickness;
            double a = -angle * toPi * zm;

            float x1 = (float)(centerX + zm * r1 * Math.Cos(a));
            float x2 = (float)(centerX + zm * r4 * Math.Cos(a));
            float y1 = (float)(centerY + zm * r1 * Math.Sin(a));
            float y2 = (float)(centerY + zm * r4 * Math.Sin(a));
            canvas.DrawLine(x1, y1, x2, y2, hp);
        }

        protected void DrawHouseAsc(double angle, float thickness, Canvas canvas, Paint hp)
        {
            hp.StrokeWidth = paint.StrokeWidth * thickness;
            double a = -angle * toPi * zm;
            float sin = (float)Math.Sin(a), cos = (float)Math.Cos(a);
            // One segment runs r1..r3 at the angle and another at angle + 180, leaving the disc
            // inside r1 open.
            float x1 = centerX + zm * r1 * cos, x2 = centerX + zm * r3 * cos;
            float y1 = centerY + zm * r1 * sin, y2 = centerY + zm * r3 * sin;
            canvas.DrawLine(x1, y1, x2, y2, hp);

            double a2 = (-angle + 180) * toPi * zm;
            float sin2 = (float)Math.Sin(a2), cos2 = (float)Math.Cos(a2);
            float x12 = centerX + zm * r1 * cos2, x22 = centerX + zm * r3 * cos2;
            float y12 = centerY + zm * r1 * sin2, y22 = centerY + zm * r3 * sin2;
            canvas.DrawLine(x12, y12, x22, y22, hp);

            // The arrowhead at the first segment's outer end is two lines from its point on r3 to
            // points on r5, half a unit inside, at the angle plus and minus 1.5 degrees.
            double a3 = -(angle + 1.5f) * toPi * zm;
            double a31 = -(angle - 1.5f) * toPi * zm;
            float x32 = (float)(centerX + zm * r5 * Math.Cos(a3));
            float x33 = (float)(centerX + zm * r5 * Math.Cos(a31));
            float y32 = (float)(centerY + zm * r5 * Math.Sin(a3));
            float y33 = (float)(centerY + zm * r5 * Math.Sin(a31));
            canvas.DrawLine(x2, y2, x32, y32, hp);
            canvas.DrawLine(x2, y2, x33, y33, hp);
        }

        protected void DrawHouseMc(double angle, float thickness, Canvas canvas, Paint hp)
        {
            hp.StrokeWidth = paint.StrokeWidth * thickness;
            double a = -angle * toPi * zm;
            float sin = (float)Math.Sin(a), cos = (float)Math.Cos(a);
            float x1 = centerX + zm * r1 * cos, x2 = centerX + zm * r3 * cos;
            float y1 = centerY + zm * r1 * sin, y2 = centerY + zm * r3 * sin;
            canvas.DrawLine(x1, y1, x2, y2, hp);

            double a2 = (-angle + 180) * toPi * zm;
            float sin2 = (float)Math.Sin(a2), cos2 = (float)Math.Cos(a2);
            float x12 = centerX + zm * r1 * cos2, x22 = centerX + zm * r3 * cos2;
            float y12 = centerY + zm * r1 * sin2, y22 = centerY + zm * r3 * sin2;
            canvas.DrawLine(x12, y12, x22, y22, hp);

            // DRAW SMALL CIRCLE 
            float x_2 = centerX + zm * r3 * cos;
            float y_2 = centerY + zm * r3 * sin;
            canvas.DrawCircle(x_2, y_2, r4 - r3, hp);
        }
    }
}
