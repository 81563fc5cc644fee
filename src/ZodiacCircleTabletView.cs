/*
 * Lays out and draws the chart wheel for larger screens by overriding the sizing, house, vertex
 * and planet drawing of ZodiacCircleView. SetDisplayInfo picks a stroke, glyph size and spacing
 * step from the screen's smaller dimension, then derives every ring radius and label offset from
 * them. The drawing methods place labels on those rings by angle relative to asc, pinning labels
 * that would cross the side edges. MovePlanets and MovePlanets2 put the two charts' bodies on an
 * inner and an outer orbit, using the shared points list to push overlapping glyphs apart along
 * their radius. The chosen stroke is also written to StaticAstroData.Thickness, which
 * TableAspectsTabletView reads for its grid lines.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Graphics;

namespace AstrologicalChartsPro
{
	public class ZodiacCircleTabletView : ZodiacCircleView
	{
        /// <summary>
        /// Right-hand limit for house and vertex label starts: twice centreX less one step. It is
        /// set in SetDisplayInfo.
        /// </summary>
        private float endXhouse;
		public ZodiacCircleTabletView(Context context) : base(context)
		{
			InitTablet();
		}

		public ZodiacCircleTabletView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			InitTablet();
		}

		public ZodiacCircleTabletView(Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
		{
			InitTablet();
		}

		void InitTablet()
		{
			if (zodLines < 2)
			{
				this.strixPaint.Color = Color.Gray;
			}
		}

        protected override void SetDisplayInfo()
        {
            // Uses the whole display's pixel size rather than the view's measured size, so the
            // layout depends only on the screen and its orientation.
            var dp = Resources.DisplayMetrics;
            width = dp.WidthPixels;
            height = dp.HeightPixels;
            horizontal = width > height;
            var mindp = Math.Min(dp.WidthPixels, dp.HeightPixels);
            if (horizontal)
            {
                // In landscape the wheel is centred vertically and its centre sits 2% further
                // right than its height would give. Portrait mirrors this, with centreY 2% below
                // centreX.
                centerY = height / 2f;
                centerX = centerY * 1.02f;

                // Landscape tiers use strict thresholds, and portrait tiers use inclusive ones at
                // higher values. In every tier incr is 1.5 times size; for example, size 36 gives
                // incr 54.
                if (mindp > 1944)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 4;
                    size = 64;
                    incr = 96f;
                }
                else if (mindp > 1440)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 3;
                    size = 48;
                    incr = 72f;
                }
                else if (mindp > 1296)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 3;
                    incr = 66f;
                    size = 44;
                }
                else if (mindp > 1080)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 2.5f;
                    size = 36;
                    incr = 54f;
                }
                else if (mindp > 972)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 2;
                    size = 32;
                    incr = 48f;
                }
                else if (mindp > 720)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 2;
                    size = 24;
                    incr = 36f;
                }
                else if (mindp > 648)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 2;
                    size = 22;
                    incr = 33f;
                }
                else if (mindp > 540)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 1.75f;
                    incr = 27f;
                    size = 18;
                }
                else
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 1.5f;
                    incr = 22.5f;
                    size = 15;
                }
            }
            else
            {
                centerX = width / 2f;
                centerY = centerX * 1.02f;

                // Example: a 1200 by 1920 portrait screen has mindp 1200 and falls in the 1200
                // tier, giving size 36, incr 54 and stroke 2.5.
                if (mindp >= 2160)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 4;
                    size = 64;
                    incr = 96f;
                }
                else if (mindp >= 1600)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 3;
                    size = 48;
                    incr = 72f;
                }
                else if (mindp >= 1440)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 3;
                    incr = 66f;
                    size = 44;
                }
                else if (mindp >= 1200)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 2.5f;
                    size = 36;
                    incr = 54f;
                }
                else if (mindp >= 1080)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 2;
                    size = 32;
                    incr = 48f;
                }
                else if (mindp >= 800)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 2;
                    size = 24;
                    incr = 36f;
                }
                else if (mindp >= 720)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 2;
                    size = 22;
                    incr = 33f;
                }
                else if (mindp >= 600)
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 1.75f;
                    incr = 27f;
                    size = 18;
                }
                else
                {
                    paint.StrokeWidth = StaticAstroData.Thickness = 1.5f;
                    incr = 22.5f;
                    size = 15;
                }
            }

            // In the example, centreX is 600, so endXhouse is 1200 - 54 = 1146.
            endXhouse = centerX * 2f - incr;

            // radius1 to radius3 act as diameters and are halved into r1 to r3 below. In the
            // example, radius3 is 1200 - 97.2 = 1102.8, radius2 is 1030.8, and radius1 is 1030.8 -
            // 432 - 48 = 550.8, giving r3 551.4, r2 515.4 and r1 275.4.
            this.radius3 = (mindp - 2 * incr * 0.9f);

            textPaint.TextSize = textPaint2.TextSize = textPaint0.TextSize = textPaint02.TextSize = size * 0.6f;
            this.textInterval = 2 * size / 3f;
            this.radius2 = radius3 - 2 * size;
            this.radius1 = this.radius2 - incr * 8 - 0.04f * mindp;
            this.r3 = this.radius3 / 2;
            this.r2 = this.radius2 / 2;
            this.r1 = this.radius1 / 2;

            // r4 lies 2% outside r3 and r5 lies half a glyph inside it. r6 and r7 lie 0.6 of a
            // step outside r3 and r2.
            this.r4 = r3 * 1.02f;
            this.r5 = r3 - this.size / 2f;

            this.r6 = r3 + incr * 0.6f;
            this.r7 = r2 + incr * 0.6f;

            this.d2Incr = incr / 2;
            this.d3Incr = incr / 3;

            // orbita is the first chart's body ring, just outside r1; orbita2 is the second
            // chart's ring, just inside r2. In the example they are 314.4 and 476.4.
            this.orbita = this.r1 + d2Incr + 0.01f * mindp;
            this.orbita2 = this.r2 - d2Incr - 0.01f * mindp;

            // Since r3 - r2 always equals size, strix is one fifth of the glyph size, 7.2 in the
            // example.
            this.strix = (r3 - r2) * 0.2f;
        }

        protected override void DrawHouseInfo(Canvas canvas, HomesBase houses, float r, Paint paintBright, Paint paintDark)
        {
            // Labels the 12 house cusps from AllHoses, pairing each with the HouseSetting at the
            // same index and drawing it with paintDark.
            for (var h = 0; h < 12; h++)
            {
                var hAngle = houses.AllHoses[h];
                var home = HouseSetting.ListHouseSettings[h];
                DrawHouseNumberValue(hAngle, canvas, r, paintDark, home);
            }
        }

        private float d2Incr;
        private float d3Incr;
        private void DrawHouseNumberValue(double angle, Canvas canvas, float radius, Paint hp, HouseSetting hs)
        {
            // The cusp angle is taken relative to asc and passed through ToAngle360 before being
            // converted to radians with toPi.
            var theta = StaticAstroData.ToAngle360(ZodiacCircleView.zm * (angle - asc)) * ZodiacCircleView.toPi;
            var hn = hs.HomeNameShort;
            // The name's left shift is its length times incr/20, counting one extra character when
            // the name contains X or V. For "IX" with incr 54, the length counts as 3 and the
            // shift is 8.1 pixels.
            var leng = hn.Length;
            if (hn.IndexOf('X') > -1 || hn.IndexOf('V') > -1)
                leng++;
            var hnIncr = leng * incr / 20;

            var cosTheta = (float)Math.Cos(theta);
            var sinTheta = (float)Math.Sin(theta);
            var x = centerX + ZodiacCircleView.zm * radius * cosTheta;
            var y = centerY + ZodiacCircleView.zm * radius * sinTheta;

            var x1 = x - hnIncr;
            var y1 = y;

            // The degree text starts half a step left of the cusp point and a third of a step
            // below it.
            var x2 = x - d2Incr;
            var y2 = y + d3Incr;

            // When that start would fall left of the canvas or past endXhouse, the label is pinned
            // a quarter step in from that side. Degrees and minutes are then split onto two lines,
            // so the narrower text stays within the drawing width.
            bool isLeft = x2 < 0;
            bool isRight = x2 > endXhouse;

            if (isLeft || isRight)
            {
                if (isLeft)
                {
                    x2 = incr / 4;
                }
                else
                {
                    x2 = endXhouse + incr / 4;
                }
                canvas.DrawText(StaticAstroData.ToDegreeShort(angle), x2, y2, hp);
                canvas.DrawText(StaticAstroData.ToMinute(angle), x2, y2 + d3Incr, hp);
                canvas.DrawText(hn, x2, y1, hp);
            }
            else
            {
                canvas.DrawText(StaticAstroData.ToDegreeMinuteShort(angle), x2, y2, hp);
                canvas.DrawText(hn, x1, y1, hp);
            }
        }

        protected override void DrawVertexInfo(Canvas canvas, double vx, float r, Paint paintPhone, Paint paintTablet)
        {
            var theta = StaticAstroData.ToAngle360(ZodiacCircleView.zm * (vx - asc)) * ZodiacCircleView.toPi;
            // Fixed shift for the "Vx" label, equal to that of a house name counted as three
            // characters.
            var vnIncr = 3 * incr / 20; //V

            var cosTheta = (float)Math.Cos(theta);
            var sinTheta = (float)Math.Sin(theta);
            var x = centerX + ZodiacCircleView.zm * r * cosTheta;
            var y = centerY + ZodiacCircleView.zm * r * sinTheta;

            var x1 = x - vnIncr;
            var y1 = y;

            var x2 = x - d2Incr;
            var y2 = y + d3Incr;

            bool isLeft = x2 < 0;
            bool isRight = x2 > endXhouse;

            if (isLeft || isRight)
            {
                if (isLeft)
                {
                    x2 = incr / 4;
                }
                else
                {
                    x2 = endXhouse + incr / 4;
                }
                canvas.DrawText(StaticAstroData.ToDegreeShort(vx), x2, y2, paintTablet);
                canvas.DrawText(StaticAstroData.ToMinute(vx), x2, y2 + d3Incr, paintTablet);
                canvas.DrawText("Vx", x2, y1, paintTablet);
            }
            else
            {
                canvas.DrawText(StaticAstroData.ToDegreeMinuteShort(vx), x2, y2, paintTablet);
                canvas.DrawText("Vx", x1, y1, paintTablet);
            }
        }

        protected override void MovePlanets(Canvas canvas)
        {
            DrawHouses(canvas);
            // Cleared so this chart's glyphs avoid only each other. MovePlanets2 clears the list
            // again for its own bodies.
            points.Clear();
            foreach (SkyInstance si in SkyInstance.ListAllInst)
            {
                if (si.SettingValue0 != UsingType.NoUse && StaticAstroData.IsUsePlanet(si, false))
                {
                    var bitmap = si.GetBitmap(size);
                    var angle = si.Value;
                    var theta = ZodiacCircleView.zm * (angle - asc) * ZodiacCircleView.toPi;
                    var cosTheta = (float)Math.Cos(theta);
                    var sinTheta = (float)Math.Sin(theta);
                    // Tick marks for the body are drawn at both the r1 and r2 circles.
                    DrawStrix(sinTheta, cosTheta, r1, paint, canvas);
                    DrawStrix(sinTheta, cosTheta, r2, paint, canvas);

                    var x = centerX + ZodiacCircleView.zm * this.orbita * cosTheta;
                    var y = centerY + ZodiacCircleView.zm * this.orbita * sinTheta;
                    var pY = 0f;
                    var pYOld = 0f;
                    var point = new Point2(x, y);
                    // The first body keeps its place. Each later one gets a radial offset from
                    // CheckOrbitsPlanet against the recorded points and moves outward by it,
                    // repeating until the offset stops changing or after three moves.
                    if (points.Count > 0)
                    {
                        pY = CheckOrbitsPlanet(point, 0);
                        int trying = 0;
                        while(pY != pYOld)
                        {
                            trying++;
                            point = new Point2(
                                centerX + ZodiacCircleView.zm * (this.orbita + pY) * cosTheta, 
                                centerY + ZodiacCircleView.zm * (this.orbita + pY) * sinTheta);
                            pYOld = pY;
                            pY = CheckOrbitsPlanet(point, pYOld);
                            if (trying > 2)
                                break;
                        }

                    }
                    // The body is recorded with its offset so that later bodies are checked
                    // against it.
                    points.Add(new RadiusPoint(point, pY));

                    // The glyph is drawn a third of a step left and half a step up from the point,
                    // the degree text half a step below, and any PropertyFuncState text to the
                    // right.
                    canvas.DrawBitmap(bitmap, point.X - d3Incr, point.Y - d2Incr, null);
                    canvas.DrawText(StaticAstroData.ToDegreeMinuteShort(angle),point.X - d2Incr, point.Y + d2Incr, textPaint);
                    var textSmall = si.PropertyFuncState(eph);
                    if (!string.IsNullOrEmpty(textSmall))
                    {
                        canvas.DrawText(textSmall, point.X + 0.3f * incr, point.Y + incr/6, textPaintRr);
                    }
                }
            }
            // Aspects are drawn after the first chart's bodies; MovePlanets2 does not draw them.
            DrawAspects(canvas);
        }


        protected override void MovePlanets2(Canvas canvas)
        {
            // The second chart's house cusps are drawn only when ChartTypes is below 14.
            if (StaticAstroData.ChartTypes < 14)
                DrawHouses2(canvas);
            points.Clear();
            foreach (SkyInstance si in SkyInstance.ListAllInst)
            {
                // Mirrors MovePlanets using the second chart's data: SettingValue1, Value2,
                // GetBitmap2, paint2 and eph2.
                if (si.SettingValue1 != UsingType.NoUse && StaticAstroData.IsUsePlanet(si, true))
                {
                    var bitmap = si.GetBitmap2(size);
                    var angle = si.Value2;
                    var theta = ZodiacCircleView.zm * (angle - asc) * ZodiacCircleView.toPi;
                    var cosTheta = (float)Math.Cos(theta);
                    var sinTheta = (float)Math.Sin(theta);
                    DrawStrix(sinTheta, cosTheta, r1, paint2, canvas);
                    DrawStrix(sinTheta, cosTheta, r2, paint2, canvas);
                    var x = centerX + ZodiacCircleView.zm * orbita2 * cosTheta;
                    var y = centerY + ZodiacCircleView.zm * orbita2 * sinTheta;
                    var pY = 0f;
                    var pYOld = 0f;
                    var point = new Point2(x, y);
                    if (points.Count > 0)
                    {
                        pY = CheckOrbitsPlanet(point, 0);
                        int trying = 0;
                        while (pY != pYOld)
                        {
                            trying++;
                            // Here the offset is subtracted, so overlapping bodies move inward
                            // from orbita2 toward the centre.
                            point = new Point2(
                                centerX + ZodiacCircleView.zm * (orbita2 - pY) * cosTheta,
                                centerY + ZodiacCircleView.zm * (orbita2 - pY) * sinTheta);
                            pYOld = pY;
                            pY = CheckOrbitsPlanet(point, pYOld);
                            if (trying > 2)
                                break;
                        }
                    }
                    points.Add(new RadiusPoint(point, pY));
                    canvas.DrawBitmap(bitmap, point.X - d3Incr, point.Y - d2Incr, null);
                    canvas.DrawText(StaticAstroData.ToDegreeMinuteShort(angle), point.X - d2Incr, 
                                    point.Y + d2Incr, textPaint2);
                    var textSmall = si.PropertyFuncState(eph2);
                    if (!string.IsNullOrEmpty(textSmall))
                    {
                        canvas.DrawText(textSmall, point.X + 0.3f * incr, point.Y + incr/6, textPaintRr2);
                    }
                }
            }
        }
	}
}
