/*
 * Shows the Bindhu table full screen and sizes it from the shared cell size. The layout is set in
 * OnStart, so it is inflated again each time the activity becomes visible, and its minimum size is
 * recomputed from the current values.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using static Android.Widget.Button;
using Android.Media;

namespace AstrologicalChartsPro
{
	[Activity (ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]			
	public class TableBindhuActivity : ThemeActivity
    {
        BindhuViewModel vm = new BindhuViewModel();
		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			Window.AddFlags(WindowManagerFlags.Fullscreen);
            Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
        }

        protected override void OnStart()
		{
			base.OnStart();
			SetContentView(Resource.Layout.simpleoverview);
			// Unlike Degrees30Fragment, the cell here adds Thickness only once. Size 20 and
			// Thickness 1 give 21, so the minimum width is floor(62 × 21) + 4 = 1306.
			float size = StaticAstroData.Size + StaticAstroData.Thickness;
			int xHau = (int)Math.Floor(62 * size);
            int yHau = (int)Math.Floor(2 * size + size * BindhuViewModel.Sizes.Sum());
            TableBindhuView tableBindhu = this.FindViewById<TableBindhuView>(Resource.Id.table);
			tableBindhu.SetMinimumWidth(xHau + 4);
	    	tableBindhu.SetMinimumHeight(yHau + 4);
		}
    }
}
