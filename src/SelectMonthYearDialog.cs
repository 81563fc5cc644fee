/*
 * Lets the user pick which planet cycle drives the month view and which drives the year view, each
 * kept as a row index in StaticAstroData and in settings. Init copies the stored indexes into
 * StaticAstroData. The dialog preselects those indexes in two three-row single-choice lists, and
 * Save writes the checked rows back to both places. The dialog shows whatever StaticAstroData
 * holds, so saved choices appear only after Init has run.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace AstrologicalChartsPro
{
	public class SelectMonthYearDialog : DialogFragment
	{
		ListView lvm, lvy;
		
		/// <summary>
		/// A stored value of 3 or more is ignored and leaves the current type in place. For
		/// example, a stored 1 under "CiclePlanet" sets YearType to 1, while a stored 5 changes
		/// nothing.
		/// </summary>
		public static void Init()
		{
			int type2 =Convert.ToInt32(SettingsDataContext.Sdc["CiclePlanet"]);
			if (type2 < 3)
				StaticAstroData.YearType = type2 ;
			int month= Convert.ToInt32(SettingsDataContext.Sdc["CirclePlanet"]);
			if(month < 3)
				StaticAstroData.MonthType = month;
		}
		public override Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			

			Android.App.AlertDialog.Builder Builder = new Android.App.AlertDialog.Builder(this.Activity);

			LinearLayout ownerLayout = new LinearLayout(Activity);
			ownerLayout.Orientation = Orientation.Vertical;

			TextView View1 = new TextView(Activity);
			View1.SetTextSize(Android.Util.ComplexUnitType.Dip, 18);
			View1.SetTextColor(Android.Graphics.Color.Black);
		
			
			View1.Text = " " + Activity.GetString(Resource.String.IC_MonthCicle);
			ownerLayout.AddView(View1);
			
			
			
			
			lvm = new ListView(this.Activity);
			lvm.ChoiceMode = ChoiceMode.Single;

			// The row order here fixes what MonthType means: 0 is the first row, 1 the second and
			// 2 the third.
			lvm.Adapter = new ArrayAdapter<string>(this.Activity, Android.Resource.Layout.SimpleListItemChecked,
				                               new List<string>(){
					 							this.Activity.GetString(Resource.String.IC_TransitSaturn),
					 							this.Activity.GetString(Resource.String.IC_Jupiter),
					 							this.Activity.GetString(Resource.String.IC_Mars)});

			lvm.SetItemChecked(StaticAstroData.MonthType , true);
			lvm.SetSelection(StaticAstroData.MonthType);

			ownerLayout.AddView(lvm);



			


			TextView View = new TextView(Activity);
			View.SetTextSize(Android.Util.ComplexUnitType.Dip, 18);
			View.SetTextColor(Android.Graphics.Color.Black);

			View.Text = " " + Activity.GetString(Resource.String.IC_Question);
			ownerLayout.AddView(View);


			lvy = new ListView(this.Activity);
			lvy.ChoiceMode = ChoiceMode.Single;
			lvy.Adapter = new ArrayAdapter<string>(this.Activity, Android.Resource.Layout.SimpleListItemChecked,
				new List<string>{
				this.Activity.GetString(Resource.String.IC_SaturnCycle),
				this.Activity.GetString(Resource.String.IC_JupiterCycle),
				this.Activity.GetString(Resource.String.IC_MarsCycle)
			});
			

			// Checking the row makes it the starting answer, so Save returns the same value when
			// the user leaves this list untouched.
			lvy.SetItemChecked(StaticAstroData.YearType , true);
			lvy.SetSelection(StaticAstroData.YearType);

			ownerLayout.AddView(lvy);


			Builder.SetView(ownerLayout)
				.SetPositiveButton(Resource.String.S_Save,DoSave)
				.SetNegativeButton(Resource.String.Cancel, DoCancel);
			return Builder.Create();
		}

		
		private void DoCancel(object sender, DialogClickEventArgs e)
		{
		}
		/// <summary>
		/// Each list's checked position goes to StaticAstroData for immediate use and to settings
		/// under the key Init reads: "CirclePlanet" for the month and "CiclePlanet" for the year.
		/// </summary>
		private void DoSave(object sender, DialogClickEventArgs e)
		{
			
			
			StaticAstroData.MonthType =lvm.CheckedItemPosition;
			SettingsDataContext.SetInt("CirclePlanet",StaticAstroData.MonthType);
			
			StaticAstroData.YearType = lvy.CheckedItemPosition;
			SettingsDataContext.SetInt("CiclePlanet",StaticAstroData. YearType);
		}

	}
}
