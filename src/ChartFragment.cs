/*
 * Supplies the fragment's chart view and builds it only on the first OnCreateView. It picks one of
 * three zodiac view classes from the device flags in StaticAstroData.
 */
using Android.OS;
using Android.Views;

namespace AstrologicalChartsPro
{
    public class ChartFragment : FragmentView
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The cached view is returned on every later call instead of being built again.
            if (this.view == null)
            {
                // IsTablet is tested before IsFablet, so a device with both flags gets the tablet
                // view.
                if (StaticAstroData.IsTablet)
                {
                    this.view = new ZodiacCircleTabletView(this.Activity);
                }
                else if (StaticAstroData.IsFablet)
                {
                    this.view = new ZodiacCircleFabletView(this.Activity);
                }
                else
                {
                    this.view = new ZodiacCircleView(this.Activity);
                }
            }

            return this.view;
        }
    }
}
