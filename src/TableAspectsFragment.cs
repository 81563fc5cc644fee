/*
 * Inflates the aspect table and sets its minimum size from the shared cell size, so the layout
 * reserves room for every cell. Each cell takes 1.4 times SizeAsp, with 4 pixels of margin. For
 * dual chart 14 with AspBetween above 1, the height is doubled and a gap of one SizeAsp is added
 * between the two tables.
 */
using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Widget;
using Android.Views;

namespace AstrologicalChartsPro
{
	public class TableAspectsFragment : Fragment
	{
		public override Android.Views.View OnCreateView (Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
		{
			StaticAstroData.SizeAsp = StaticAstroData.Size;
			var v = inflater.Inflate (Resource.Layout.TableAspectsItem, null);
			var tv = v.FindViewById<TableAspectsView> (Resource.Id.aspectTable);
			var model = tv.ViewModel;
			var size = StaticAstroData.SizeAsp * 1.4f;
			// For example, with SizeAsp 20 a cell is 28, so 12 columns give (int)(12 × 28) + 4 =
			// 340.
			int width = (int)(tv.WidthCount * size) + 4;
			int height = StaticAstroData.IsDualChart14 && model.AspBetween > 1 
				? 2 * (int)(tv.HeightCount * size) + StaticAstroData.SizeAsp + 6
				: (int)(tv.HeightCount * size) + 4;

			tv.SetMinimumWidth (width);
			tv.SetMinimumHeight (height);

			return v;
		}
	}
}
