/*
 * Pairs an aspect with either a sky object's bitmap or a house's short name. Each constructor sets
 * one of PlanetRes and HouseName and leaves the other null.
 */
using Android.Graphics;

namespace AstrologicalChartsPro
{
    public class BindhuLine
    {
        Aspect aspect;
        public BindhuLine(Aspect asp, SkyInstanceNameValue inst)
        {
            aspect = asp;
            PlanetRes = inst.Instance.GetBitmap();
        }

        public BindhuLine(Aspect asp, HouseSetting inst)
        {
            aspect = asp;
            HouseName = inst.HomeNameShort;
        }

        /// <summary>
        /// AspectRes calls aspect.GetBitmap on every read.
        /// </summary>
        public Bitmap AspectRes { get { return aspect.GetBitmap(); } }
        public Bitmap PlanetRes { get; private set; }
        public string HouseName { get; private set; }
    }
}
