/*
 * Lays out a zodiac chart whose geometry is derived from the shorter screen side, then draws house
 * cusp labels, a vertex label and two sets of planet glyphs with collision adjustment.
 * SetDisplayInfo chooses stroke width, glyph size and the step incr from a size table, and derives
 * every radius, orbit and label offset from them, so it must run before any drawing method. Labels
 * that would cross the left or right limit are pinned near the edge and split over more lines.
 * MovePlanets places the first set on an inner orbit pushed outward, and MovePlanets2 places the
 * second set on an outer orbit pushed inward; each clears the shared points list first.
 */
namespace AstrologicalChartsPro
{
    using System;
    using Android.Content;
    using Android.Graphics;
    using Android.Util;

    public class ZodiacCircleFabletView : ZodiacCircleView
    {
        /// <summary>
        /// Right-hand limit for label x positions, set in SetDisplayInfo to twice centerX minus
        /// incr.
        /// </summary>
        private float endXhouse;

        /// <summary>
        /// Half of incr, cached for label and glyph offsets.
        /// </summary>
        private float d2Incr;

        /// <summary>
        /// One third of incr, cached for label and glyph offsets.
        /// </summary>
        private float d3Incr;

        public ZodiacCircleFabletView(Context context)
            : base(context)
        {
            InitTablet();
        }

        public ZodiacCircleFabletView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            InitTablet();
        }

        public ZodiacCircleFabletView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            InitTablet();
        }

        /// <summary>
        /// Runs after the base constructor in every constructor overload; when zodLines is below 2
        /// the strix paint is switched to gray.
        /// </summary>
        private void InitTablet()
        {
            if (ZodiacCircleView.zodLines < 2)
            {
                strixPaint.Color = Color.Gray;
            }
        }
        /// <summary>
        /// Worked example in portrait at 1080x2340 with DegreeSize at most 1: minSide 1080 gives
        /// stroke 2, size 32, incr 48; centerX 540, centerY 550.8, endXhouse 1032, radius3 993.6,
        /// radius2 929.6, radius1 502.4, orbita 286, orbita2 430.
        /// </summary>
        protected override void SetDisplayInfo()
        {
            var displayMetrics = Resources.DisplayMetrics;
            width = displayMetrics.WidthPixels;
            height = displayMetrics.HeightPixels;
            // A square screen counts as portrait.
            horizontal = width > height;

            var minSide = Math.Min(displayMetrics.WidthPixels, displayMetrics.HeightPixels);

            // The center sits in the middle of the short side, and the other coordinate is placed
            // 2% further along the long side.
            if (horizontal)
            {
                centerY = height / 2.0f;
                centerX = centerY * 1.020f;
            }
            else
            {
                centerX = width / 2.0f;
                centerY = centerX * 1.020f;
            }

            // DegreeSize above 1 selects the larger table. In both tables every tier keeps incr at
            // 1.5 times size, and the chosen stroke width is also stored in
            // StaticAstroData.Thickness.
            if (StaticAstroData.DegreeSize > 1)
            {   // иное размещение (full)
                if (minSide >= 2160)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 4.0f;
                    size = 80;
                    incr = 120.0f;
                }
                else if (minSide >= 1600)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 3.0f;
                    size = 60;
                    incr = 90.0f;
                }
                else if (minSide >= 1440)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 3.0f;
                    incr = 81.0f;
                    size = 54;
                }
                else if (minSide >= 1200)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 2.50f;
                    size = 45;
                    incr = 67.50f;
                }
                else if (minSide >= 1080)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 2.0f;
                    size = 40;
                    incr = 60.0f;
                }
                else if (minSide >= 800)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 2.0f;
                    size = 30;
                    incr = 45.0f;
                }
                else if (minSide >= 720)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 2.0f;
                    size = 27;
                    incr = 40.50f;
                }
                else if (minSide >= 540)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 1.5f;
                    incr = 30.0f;
                    size = 20;
                }
                else if (minSide >= 480)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 1.5f;
                    incr = 27.0f;
                    size = 18;
                }
                else
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 1.0f;
                    incr = 18.0f;
                    size = 12;
                }
            }
            else
            {   // default size
                if (minSide >= 2160)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 4.0f;
                    size = 64;
                    incr = 96.0f;
                }
                else if (minSide >= 1600)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 3.0f;
                    size = 48;
                    incr = 72.0f;
                }
                else if (minSide >= 1440)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 3.0f;
                    incr = 66.0f;
                    size = 44;
                }
                else if (minSide >= 1200)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 2.50f;
                    size = 36;
                    incr = 54.0f;
                }
                else if (minSide >= 1080)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 2.0f;
                    size = 32;
                    incr = 48.0f;
                }
                else if (minSide >= 800)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 2.0f;
                    size = 24;
                    incr = 36.0f;
                }
                else if (minSide >= 720)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 2.0f;
                    size = 22;
                    incr = 33.0f;
                }
                else if (minSide >= 540)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 1.5f;
                    incr = 24.0f;
                    size = 16;
                }
                else if (minSide >= 480)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 1.5f;
                    incr = 22.50f;
                    size = 15;
                }
                else
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 1.0f;
                    incr = 15.0f;
                    size = 10;
                }
            }

            // In portrait 2 * centerX equals the screen width, so the limit lies one incr in from
            // the right edge; in landscape it is 1.02 times the height minus incr.
            endXhouse = centerX * 2.0f - incr;

            // radius1 to radius3 are diameters, halved into r1 to r3 below; radius3 leaves 0.9
            // incr of margin on each side of the short side.
            radius3 = minSide - 2 * incr * 0.9f;
            // All four text paints share one size, 0.6 of the glyph size.
            textPaint.TextSize = textPaint2.TextSize = textPaint0.TextSize = textPaint02.TextSize = size * 0.6f;
            textInterval = 2 * size / 3.0f;
            // The ring between radius2 and radius3 is one glyph size wide on each side.
            radius2 = radius3 - 2 * size;
            // The inner diameter leaves room for eight incr steps plus 4% of the short side inside
            // radius2.
            radius1 = (radius2 - 8.0f * incr) - 0.04f * minSide;
            r3 = radius3 / 2;
            r2 = radius2 / 2;
            r1 = radius1 / 2;
            // r4 lies 2% outside r3, r5 lies half a glyph inside it, and r6 and r7 lie 0.6 incr
            // outside r3 and r2.
            r4 = r3 * 1.020f;
            r5 = r3 - size / 2.0f;
            r6 = r3 + (incr * 0.6f);
            r7 = r2 + (incr * 0.6f);
            d2Incr = incr / 2f;
            d3Incr = incr / 3f;
            // The first orbit sits just outside r1 and the second just inside r2, each by half a
            // step plus 1% of the short side.
            orbita = r1 + d2Incr + 0.01f * minSide;
            orbita2 = r2 - d2Incr - 0.01f * minSide;
            // strix is 20% of the radial gap between r3 and r2.
            strix = (r3 - r2) * 0.2f;
        }
        /// <summary>
        /// Takes cusp i from AllHoses and its display settings from ListHouseSettings by the same
        /// index for all 12 houses, and draws every label with paintDark.
        /// </summary>
        protected override void DrawHouseInfo(Canvas canvas, HomesBase houses, float r, Paint paintBright, Paint paintDark)
        {
            for (int i = 0; i < 12; i++)
            {
                var angle = houses.AllHoses[i];
                var hs = HouseSetting.ListHouseSettings[i];

                DrawHouseNumberValue(angle, canvas, r, paintDark, hs);
            }
        }
        /// <summary>
        /// Rotates the cusp by the ascendant, scales the angle by zm and normalizes it through
        /// ToAngle360 before converting with toPi, then places the label on the circle of the given
        /// radius.
        /// </summary>
        private void DrawHouseNumberValue(double angle, Canvas canvas, float radius, Paint hp, HouseSetting hs)
        {
            var ix = StaticAstroData.ToAngle360(zm * (angle - asc)) * toPi;

            var str = hs.HomeNameShort;
            var len = str.Length;
            // An X or V in the short name adds one to the width estimate; for "XII" with incr 48,
            // len becomes 4 and shift is 4 * 48 / 20 = 9.6.
            if (str.IndexOf('X') > -1 || str.IndexOf('V') > -1) len++;
            var shift = len * incr / 20.0f;

            var cosix = (float)Math.Cos(ix);
            var sinix = (float)Math.Sin(ix);
            var posx = centerX + zm * radius * cosix;
            var posy = centerY + zm * radius * sinix;

            var xShift1 = posx - shift;
            var yShift1 = posy;

            var xShift = posx - d2Incr;
            var yShift = posy + d3Incr;

            // The test uses the position of the degree text, not of the name.
            var flag1 = xShift < 0;
            var flag2 = xShift > endXhouse;

            // Near an edge, x is pinned a quarter step inside the limit, and degrees, minutes and
            // name are drawn on separate lines with a shared x. For example, with incr 48 and posx
            // 10, xShift is -14, so it becomes 12.
            if (flag1 || flag2)
            {
                if (flag1) xShift = incr / 4.0f;
                else xShift = endXhouse + incr / 4.0f;

                canvas.DrawText(StaticAstroData.ToDegreeShort(angle), xShift, yShift, hp);
                canvas.DrawText(StaticAstroData.ToMinute(angle), xShift, yShift + d3Incr, hp);
                canvas.DrawText(str, xShift, yShift1, hp);
            }
            else
            {
                canvas.DrawText(StaticAstroData.ToDegreeMinuteShort(angle), xShift, yShift, hp);
                canvas.DrawText(str, xShift1, yShift1, hp);
            }
        }

        /// <summary>
        /// Uses the same layout and edge rules as DrawHouseNumberValue, with the fixed name "Vx"
        /// and a width estimate of three characters; only paintTablet is drawn with.
        /// </summary>
        protected override void DrawVertexInfo(Canvas canvas, double vx, float r, Paint paintPhone, Paint paintTablet)
        {
            var ix = StaticAstroData.ToAngle360(zm * (vx - asc)) * toPi;

            var len = 3;
            var shift = len * incr / 20.0f;

            var cosix = (float)Math.Cos(ix);
            var sinix = (float)Math.Sin(ix);
            var posx = centerX + zm * r * cosix;
            var posy = centerY + zm * r * sinix;

            var xShift1 = posx - shift;
            var yShift1 = posy;

            var xShift = posx - d2Incr;
            var yShift = posy + d3Incr;

            var flag1 = xShift < 0;
            var flag2 = xShift > endXhouse;

            if (flag1 || flag2)
            {
                if (flag1) xShift = incr / 4.0f;
                else xShift = endXhouse + incr / 4.0f;

                canvas.DrawText(StaticAstroData.ToDegreeShort(vx), xShift, yShift, paintTablet);
                canvas.DrawText(StaticAstroData.ToMinute(vx), xShift, yShift + d3Incr, paintTablet);
                canvas.DrawText("Vx", xShift, yShift1, paintTablet);
            }
            else
            {
                canvas.DrawText(StaticAstroData.ToDegreeMinuteShort(vx), xShift, yShift, paintTablet);
                canvas.DrawText("Vx", xShift1, yShift1, paintTablet);
            }
        }

        /// <summary>
        /// Houses are drawn first so that ticks, glyphs and text appear over them, and aspects are
        /// drawn last, after every placed planet has been added to points.
        /// </summary>
        protected override void MovePlanets(Canvas canvas)
        {
            DrawHouses(canvas);

            points.Clear();

            foreach (var item in SkyInstance.ListAllInst)
            {
                // Skips a planet when its first setting is zero or IsUsePlanet rejects it for the
                // first set.
                if ((int)item.SettingValue0 == 0) continue;
                if (!StaticAstroData.IsUsePlanet(item, false)) continue;

                var ims = item.GetBitmap(size);
                float d = item.Value;
                // Unlike the label methods, this angle is not passed through ToAngle360; cosine
                // and sine give the same point either way.
                double ix = zm * (d - asc) * toPi;
                float cosix = (float)Math.Cos(ix);
                float sinix = (float)Math.Sin(ix);
                // Draws the planet's tick at both r1 and r2 before placing its glyph.
                DrawStrix(sinix, cosix, r1, paint, canvas);
                DrawStrix(sinix, cosix, r2, paint, canvas);
                float x = centerX + zm * orbita * cosix;
                float y = centerY + zm * orbita * sinix;

                float correct = 0;
                float correct0 = 0;
                var point = new Point2(x, y);

                // The first planet placed always keeps its base orbit with no correction.
                if (points.Count > 0)
                {
                    correct = CheckOrbitsPlanet(point, 0);

                    int ci = 0;
                    // Each pass moves the point outward by the latest correction and asks
                    // CheckOrbitsPlanet again. The loop stops when the correction stops changing
                    // or after three passes, so an unsettled result is accepted as it stands.
                    while (correct != correct0)
                    {
                        ci++;
                        point = new Point2(centerX + zm * (orbita + correct) * cosix, centerY + zm * (orbita + correct) * sinix);

                        correct0 = correct;
                        correct = CheckOrbitsPlanet(point, correct0);

                        if (ci > 2) break;
                    }
                }

                // Records the final point together with its correction, so later planets are
                // checked against it.
                points.Add(new RadiusPoint(point, correct));

                // The glyph's top-left is offset a third of a step left and half a step up from
                // the point, and the degree text sits half a step below the point.
                canvas.DrawBitmap(ims, point.X - d3Incr, point.Y - d2Incr, null);
                canvas.DrawText(StaticAstroData.ToDegreeMinuteShort(d), point.X - d2Incr, point.Y + d2Incr, textPaint);
                // The state string from PropertyFuncState for eph is drawn to the right of the
                // glyph only when it is non-empty.
                var st = item.PropertyFuncState(eph);
                if (!string.IsNullOrEmpty(st))
                {
                    canvas.DrawText(st, point.X + 0.3f * incr, point.Y + incr / 6f, textPaintRr);
                }
            }

            DrawAspects(canvas);
        }

        /// <summary>
        /// Mirrors MovePlanets for the second set: it uses SettingValue1, Value2, GetBitmap2,
        /// paint2, textPaint2 and eph2. Houses are drawn only when ChartTypes is below 14, and no
        /// aspects are drawn here.
        /// </summary>
        protected override void MovePlanets2(Canvas canvas)
        {
            if (StaticAstroData.ChartTypes < 14)
            {
                DrawHouses2(canvas);
            }

            points.Clear();

            foreach (var item in SkyInstance.ListAllInst)
            {
                // Skips a planet when its second setting is zero or IsUsePlanet rejects it for the
                // second set.
                if ((int)item.SettingValue1 == 0) continue;
                if (!StaticAstroData.IsUsePlanet(item, true)) continue;

                var ims = item.GetBitmap2(size);
                float d = item.Value2;
                var ix = zm * (d - asc) * toPi;
                float cosix = (float)Math.Cos(ix);
                float sinix = (float)Math.Sin(ix);
                DrawStrix(sinix, cosix, r1, paint2, canvas);
                DrawStrix(sinix, cosix, r2, paint2, canvas);
                // The second set starts on orbita2, just inside r2.
                float x = centerX + zm * orbita2 * cosix;
                float y = centerY + zm * orbita2 * sinix;

                float correct = 0;
                float correct0 = 0;
                var point = new Point2(x, y);

                if (points.Count > 0)
                {
                    correct = CheckOrbitsPlanet(point, 0);

                    int ci = 0;
                    while (correct != correct0)
                    {
                        ci++;
                        // Here the correction is subtracted, so crowded glyphs move inward from
                        // orbita2 rather than outward; the same three-pass cap applies.
                        point = new Point2(centerX + zm * (orbita2 - correct) * cosix, centerY + zm * (orbita2 - correct) * sinix);

                        correct0 = correct;
                        correct = CheckOrbitsPlanet(point, correct0);

                        if (ci > 2) break;
                    }
                }

                points.Add(new RadiusPoint(point, correct));

                canvas.DrawBitmap(ims, point.X - d3Incr, point.Y - d2Incr, null);
                canvas.DrawText(StaticAstroData.ToDegreeMinuteShort(d), point.X - d2Incr, point.Y + d2Incr, textPaint2);

                var st = item.PropertyFuncState(eph2);
                if (!string.IsNullOrEmpty(st))
                {
                    canvas.DrawText(st, point.X + 0.3f * incr, point.Y + incr / 6f, textPaintRr2);
                }
            }
        }
    }
}
