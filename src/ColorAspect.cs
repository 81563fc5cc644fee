/*
 * Holds a fixed palette of eight aspect colours, built once by the static constructor and exposed
 * through a readonly field. Each entry's Id equals its position in ListColorAspect, so
 * ListColorAspect[id] returns the entry with that Id.
 */
using System.Collections.Generic;
using Android.Graphics;

namespace AstrologicalChartsPro
{
    public class ColorAspect
    {
        public static readonly List<ColorAspect> ListColorAspect;

        static ColorAspect()
        {
            List<ColorAspect> listc = new List<ColorAspect>();
            listc.Add(new ColorAspect(0, Color.Yellow));
            listc.Add(new ColorAspect(1, Color.Orange));
            listc.Add(new ColorAspect(2, Color.DeepPink));
            listc.Add(new ColorAspect(3, Color.Red));
            listc.Add(new ColorAspect(4, Color.Aqua));
            listc.Add(new ColorAspect(5, Color.Green));
            listc.Add(new ColorAspect(6, Color.Purple));
            listc.Add(new ColorAspect(7, Color.Blue));
            ListColorAspect = listc;
        }

        public ColorAspect(int id, Color color)
        {
            Id = id;
            ColorAsp = color;
        }

        public int Id { get; private set; }
        public Color ColorAsp { get; private set; }
    }
}
