/*
 * A fragment that inflates the tablet aspect table and sets its minimum size. It uses the same
 * width, height and dual-chart rules as the landscape activity.
 */
using System;
using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Widget;
using Android.Views;

namespace AstrologicalChartsPro
{
	public class TableAspectsTabletFragment : Fragment
	{
		public override Android.Views.View OnCreateView (Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
		{
			// Always scaled by 1.2, whatever the device. For example, Size 25 gives SizeAsp 30.
			StaticAstroData.SizeAsp = Convert.ToInt32(StaticAstroData.Size * 1.2f);
			var v = inflater.Inflate (Resource.Layout.TableAspectsTabletItem, null);
			var tv = v.FindViewById<TableAspectsTabletView> (Resource.Id.aspectTable);
			var model = tv.ViewModel;
			var width = StaticAstroData.SizeAsp * 2.4f;
			var size = StaticAstroData.SizeAsp * 1.4f;
			int widthView = (int)(tv.WidthCount * width) + 4;
			int heightView = StaticAstroData.IsDualChart14 && model.AspBetween > 1
				? 2 * (int)(tv.HeightCount * size) + StaticAstroData.SizeAsp + 6 
				: (int)(tv.HeightCount * size) + 4;

			tv.SetMinimumWidth (widthView);
			tv.SetMinimumHeight (heightView);

			return v;
		}
	}
}
