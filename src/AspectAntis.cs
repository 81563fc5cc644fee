/*
 * Implements the antis aspect, in which two bodies mirror each other across the axis through
 * Angle, so their longitudes add up to twice Angle or differ from that sum by 360. The IsAspecting
 * family tests that sum against an orb and returns an AspectingParts. The overloads that take
 * start and end bounds ignore them and delegate. IsAspectingExactly finds where the mirror match
 * falls between two sampled moments, DrawAspect draws the aspect as an arc on the chart, and the
 * orb searches return the inherited aspectDeltaOrb unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro
{
    /// <summary>
    /// Аспекты с противоположным знаком в одном градусе
    /// </summary>
    public class AspectAntis : Aspect
    {
        public AspectAntis(AspectType type, int resName, double angle, double maxOrbis,
            Dictionary<int, int> dict = null, string symvol = null)
            : base(type, resName, angle, maxOrbis, dict, symvol) { }

        /// <summary>
        /// d measures how far the pair is from a perfect mirror: |2*Angle - angle1 - angle2|. With
        /// Angle 90, angle1 80 and angle2 101, d is |10 - 11| = 1. With angle1 260 and angle2 280,
        /// d is 360, a mirror across Angle + 180. The reported deviation is d near 0 and |d - 360|
        /// near 360, and the GetDelta orb becomes DeltaMax, which AspectingParts.IsPart divides by
        /// for antis types. Outside both bands the inherited aspectPart is returned.
        /// </summary>
        public override AspectingParts IsAspecting(double angle1, double angle2, Planet pl1, Planet pl2)
        {
            var maxDelta = GetDelta(pl1, pl2);
            double d = Math.Abs(Angle - angle1 + (Angle - angle2));
            if ((d >= -maxDelta && d <= maxDelta) || (d >= (360 - maxDelta) && d <= (360 + maxDelta)))
            {
                return new AspectingParts(true, d <= maxDelta ? d : Math.Abs(d - 360), maxDelta, this);
            }
            return aspectPart;
        }
        /// <summary>
        /// The start and end bounds play no part in the antis test; only the current longitudes
        /// count.
        /// </summary>
        public override AspectingParts IsAspecting(double angle1, double angle2,
            double start1, double start2, double end1, double end2, Planet pl1, Planet pl2)
        {
            return IsAspecting(angle1, angle2, pl1, pl2);
        }

        /// <summary>
        /// Same mirror test as IsAspecting, with the orb taken from GetDelta2.
        /// </summary>
        public override AspectingParts IsAspecting2(double angle1, double angle2, Planet pl1, Planet pl2)
        {
            var maxDelta = GetDelta2(pl1, pl2);
            double d = Math.Abs(Angle - angle1 + (Angle - angle2));
            if ((d >= -maxDelta && d <= maxDelta) || (d >= (360 - maxDelta) && d <= (360 + maxDelta)))
            {
                return new AspectingParts(true, d <= maxDelta ? d : Math.Abs(d - 360), maxDelta, this);
            }
            return aspectPart;
        }
        public override AspectingParts IsAspecting2(double angle1, double angle2,
            double start1, double start2, double end1, double end2, Planet pl1, Planet pl2)
        {
            return IsAspecting2(angle1, angle2, pl1, pl2);
        }

        /// <summary>
        /// The caller passes the orb in directly. The third AspectingParts argument here is Angle,
        /// so DeltaMax in these results holds the axis angle.
        /// </summary>
        public override AspectingParts IsAspectingStar(double angle1, double angle2, double orb)
        {
            double d = Math.Abs(Angle - angle1 + (Angle - angle2));
            if ((d >= -orb && d <= orb) || (d >= (360 - orb) && d <= (360 + orb)))
            {
                return new AspectingParts(true, d <= orb ? d : Math.Abs(d - 360), Angle, this);
            }
            return aspectPart;
        }

        public override AspectingParts IsAspectingStar(double angle1, double start1, double end1, double angle2, double orb)
        {
            return IsAspectingStar(angle1, angle2, orb);
        }

        public override AspectDelta IsAspectingExactly(double angle11, double angle12, double angle21, double angle22)
        {
            // Both bodies are measured as offsets from Angle at two moments: the first index names
            // the moment and the second names the body, as in Aspect.IsAspectingExactly.
            double a1 = angle11 - Angle;
            double b1 = angle12 - Angle;

            double a2 = angle21 - Angle;
            double b2 = angle22 - Angle;

            double A1 = Math.Abs(a1);
            double A2 = Math.Abs(b1);

            double B1 = Math.Abs(a2);
            double B2 = Math.Abs(b2);

            // Folding maps each absolute offset to a distance from Angle of at most 180 for
            // offsets within one turn, so a body 350 degrees past Angle counts as 10 away.
            A1 = Math.Min(A1, 360 - A1);
            A2 = Math.Min(A2, 360 - A2);

            B1 = Math.Min(B1, 360 - B1);
            B2 = Math.Min(B2, 360 - B2);

            // d and d2 compare the two bodies' distances from Angle at each moment. A sign change
            // or a zero means the distances became equal in between, which is the exact mirror; d
            // = 2 with d2 = -6 passes.
            var d = A1 - A2;
            var d2 = B1 - B2;
            if ((d >= 0 && d2 <= 0) || (d2 >= 0 && d <= 0))
            {
                // The crossing only counts when the summed offsets at the first moment are within
                // 30 degrees of 360 or of 0, with the two bodies on either side of the axis end
                // (Angle + 180 or Angle). This rules out sign changes that happen far from the
                // mirror point, and conjunctions.
                if ((Math.Abs(360 - a1 - b1) < 30 && (a1 - 180) * (b1 - 180) < 0) || (Math.Abs(a1 + b1) < 30 && a1 * b1 < 0))
                {
                    // Linear interpolation puts the crossing at |d| / (|d| + |d2|) of the way from
                    // the first moment to the second, e.g. 2 / (2 + 6) = 0.25.
                    double x1 = Math.Abs(d);
                    double x2 = Math.Abs(d) + Math.Abs(d2);
                    return new AspectDelta(true, x1 / x2);
                }
            }
            return aspectDelta;
        }

        #region Отрисовка

        /// <summary>
        /// The arc is centred on the aspect circle in the midpoint direction and passes through
        /// both endpoints, so it bows toward the chart centre instead of being a straight chord.
        /// </summary>
        public override void DrawAspect(Canvas canvas, AspectInfo aspInfo, int fromOvna, double asc, 
            float centerX, float centerY, float aspectRadius, bool dash = false)
        {
            double angle1, angle2;

            // fromOvna picks the reference. Values above 1 rotate by 30 * (fromOvna - 1) degrees,
            // so 3 gives 60. Exactly 1 applies no rotation, and 0 or below measures from asc.
            if (fromOvna > 0)
            {
                if (fromOvna > 1)
                {
                    var ovnV = 30 * (fromOvna - 1);

                    angle1 = ovnV - aspInfo.ValueInstance1;
                    angle2 = ovnV - aspInfo.ValueInstance2;
                }
                else
                {
                    angle1 = -aspInfo.ValueInstance1;
                    angle2 = -aspInfo.ValueInstance2;
                }
            }
            else
            {
                angle1 = asc - aspInfo.ValueInstance1;
                // For a dangerous Ascendant the second point is pinned to 0, where asc - asc would
                // place it, instead of using its stored value.
                if (aspInfo.IsAscDangerous)
                {
                    angle2 = 0;
                }
                else
                {
                    angle2 = asc - aspInfo.ValueInstance2;
                }
            }

            double angle3 = StaticAstroData.GetMidpoint(angle1, angle2);

            // toPi turns degrees into radians, and negating and multiplying by zm sets the drawing
            // direction. zm also scales every radius below.
            double radianAngle3 = -angle3 * toPi * ZodiacCircleView.zm;
            double radianAngle1 = -angle1 * toPi * ZodiacCircleView.zm;
            double radianAngle2 = -angle2 * toPi * ZodiacCircleView.zm;

            float c1x = centerX + ZodiacCircleView.zm * aspectRadius * (float)Math.Cos(radianAngle3);
            float c1y = centerY + ZodiacCircleView.zm * aspectRadius * (float)Math.Sin(radianAngle3);
            float p1x = centerX + ZodiacCircleView.zm * aspectRadius * (float)Math.Cos(radianAngle1);
            float p1y = centerY + ZodiacCircleView.zm * aspectRadius * (float)Math.Sin(radianAngle1);
            float p2x = centerX + ZodiacCircleView.zm * aspectRadius * (float)Math.Cos(radianAngle2);
            float p2y = centerY + ZodiacCircleView.zm * aspectRadius * (float)Math.Sin(radianAngle2);

            float pcx = (p1x + p2x) / 2;
            float pcy = (p1y + p2y) / 2;

            bool isFat = Aspect.FatAspects > 1 && aspInfo.AspectPart.IsPart(fatAspValue);

            PaintInst.StrokeWidth = isFat
                ? StaticAstroData.Thickness * 2
                : StaticAstroData.Thickness;

            // a is the arc radius from c1 to p1, b is half the chord and c runs from c1 to the
            // chord's middle. The law of cosines gives the angle at c1 between p1 and pc, half the
            // sweep, in degrees via fromPi.
            double a = Math.Sqrt(Math.Pow(p1x - c1x, 2) + Math.Pow(p1y - c1y, 2));
            double b = Math.Sqrt(Math.Pow(p1x - pcx, 2) + Math.Pow(p1y - pcy, 2));
            double c = Math.Sqrt(Math.Pow(pcx - c1x, 2) + Math.Pow(pcy - c1y, 2));
            double angle = Math.Acos((a * a + c * c - b * b) / (2 * a * c)) * fromPi;

            float radius = (float)a;

            // The dash effect is set only while active is below 2, and the same condition clears
            // it after drawing, because PaintInst lives on beyond this call.
            bool isDash = dash || (aspInfo.AspectPart.AspTime == AspectTime.WasBefore && Aspect.ShowAspects == 1);
            if (isDash && active < 2)
            {
                PaintInst.SetPathEffect(dpef);
            }

            // A negative zm also flips the point offsets through the centre, so the direction from
            // c1 toward the chord comes from angle3 itself, not from radianAngle3 plus 180.
            if (ZodiacCircleView.zm < 0)
            {
                canvas.DrawArc(new RectF(c1x - radius, c1y - radius,
                    c1x + radius, c1y + radius), (float)(angle3 - angle), 2 * (float)angle, false, PaintInst);
            }
            else
            {
                canvas.DrawArc(new RectF(c1x - radius, c1y - radius,
                    c1x + radius, c1y + radius), (float)(radianAngle3 * fromPi - angle) + 180, 2 * (float)angle, false, PaintInst);
            }

            if (isDash && active < 2)
            {
                PaintInst.SetPathEffect(null);
            }
        }
        #endregion

        #region Поиск первого Взаимоаспела

        /// <summary>
        /// Neither search override reads its arguments; each hands back the inherited
        /// aspectDeltaOrb.
        /// </summary>
        public override AspectDeltaOrb IsAspectingByOrb(IEnumerable<Ephemerides> list, SkyInstance inst1, SkyInstance inst2)
        {
            return aspectDeltaOrb;
        }
        public override AspectDeltaOrb IsAspectingByOrb2(IEnumerable<Ephemerides> list, SkyInstance inst, Planet pl, float value)
        {
            return aspectDeltaOrb;
        }
        #endregion
    }
}
