/*
 * A full-screen landscape activity that shows the tablet aspect table and sizes it from the shared
 * cell size. Columns are 2.4 times SizeAsp wide and rows are 1.4 times tall.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro
{
	[Activity(ScreenOrientation = ScreenOrientation.Landscape)]
	public class TableAspectsLandActivity : ThemeActivity
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			Window.AddFlags(WindowManagerFlags.Fullscreen);
			Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
		}

		protected override void OnStart ()
		{
			base.OnStart ();

			// Tablets scale the base size by 1.2, rounded by Convert.ToInt32. Other devices use
			// Size unchanged.
			StaticAstroData.SizeAsp = StaticAstroData.IsTablet 
				? System.Convert.ToInt32 (StaticAstroData.Size * 1.2f) : StaticAstroData.Size;
			// Runs in OnStart, so the layout is rebuilt and resized every time the activity comes
			// back to the front.
			SetContentView (Resource.Layout.TableAspectsTabletItem);
			var tv = FindViewById<TableAspectsTabletView> (Resource.Id.aspectTable);
			var model = tv.ViewModel;
			var width = StaticAstroData.SizeAsp * 2.4f;
			var size = StaticAstroData.SizeAsp * 1.4f;
			// For example, with SizeAsp 20 a column is 48, so 10 columns give 480 + 4 = 484.
			int widthView = (int)(tv.WidthCount * width) + 4;
			int heightView = StaticAstroData.IsDualChart14 && model.AspBetween > 1
				? 2 * (int)(tv.HeightCount * size) + StaticAstroData.SizeAsp + 6 
				: (int)(tv.HeightCount * size) + 4;

			tv.SetMinimumWidth (widthView);
			tv.SetMinimumHeight (heightView);
		}
	}
}
