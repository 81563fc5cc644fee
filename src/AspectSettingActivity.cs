/*
 * Shows the aspect settings list through an AspectAdapter. In a dual chart it also shows two
 * buttons that switch the adapter between two orb sets through IsOrb2, and the active button is
 * drawn in the contrast colour. Otherwise a plain ListView is built in code.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;

namespace AstrologicalChartsPro
{
	[Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]			
	public class AspectSettingActivity : ThemeTextActivity
	{
		Color enabledColor = Color.Gray;
		Color selectColor;
		ListView listAspects;
		AspectAdapter adapter;

		/// <summary>
		/// The contrast colour is white in dark mode and black otherwise. Inactive buttons use
		/// gray.
		/// </summary>
		public AspectSettingActivity(){
			if (StaticAstroData.IsDarkMode) {
				selectColor = Color.White;
			} else {
				selectColor = Color.Black;
			}
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			if (StaticAstroData.IsDualChart14) {

				SetContentView (Resource.Layout.listaspects_presetting);

				listAspects = FindViewById<ListView> (Resource.Id.listAspectsPreSet);
				var btn1 = FindViewById<Button> (Resource.Id.btn1);
				var btn2to1 = FindViewById<Button> (Resource.Id.btn2to1);

				listAspects.Adapter = adapter = new AspectAdapter (this, true);
				btn1.Text = GetString (Resource.String.option_orb_regular_1_2);
				btn2to1.Text = StaticAstroData.OrbInfo;

				btn1.SetTextColor(enabledColor);
				btn2to1.SetTextColor(selectColor);

				// Each button acts only when the state would change, so clicking the active button
				// again does not refresh the list.
				btn1.Click += (a, b) => {
					if (adapter.IsOrb2) {
						btn1.SetTextColor(selectColor);
						btn2to1.SetTextColor(enabledColor);
						adapter.IsOrb2 = false;
						adapter.NotifyDataSetChanged();
					}
				};
				btn2to1.Click += (a, b) => {
					if (!adapter.IsOrb2) {
						btn1.SetTextColor(enabledColor);
						btn2to1.SetTextColor(selectColor);
						adapter.IsOrb2 = true;
						adapter.NotifyDataSetChanged();
					}
				};
			}
			else 
			{
				// Without a dual chart, no layout resource is used and the list view is the whole
				// content.
				listAspects = new ListView (this);
				SetContentView (listAspects);
				listAspects.Adapter = adapter = new AspectAdapter (this, false);
			}
		}
	
	}
}
