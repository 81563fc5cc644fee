using System.Collections.Generic;
using System.Linq;
using Android.Graphics;

namespace AstrologicalChartsPro
{
    /// <summary>
    /// Colours chosen by index, such as the stored "HousesColor" settings; the same palette as the
    /// aspect colours.
    /// </summary>
    public static class ColorAdapter
    {
        public static readonly List<Color> Colors = ColorAspect.ListColorAspect.Select(c => c.ColorAsp).ToList();
    }
}
