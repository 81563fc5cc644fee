/*
 * A screen that lists the dates a chosen planet changes sign or house over a chosen span of years,
 * lets the user pick one date, and can then make that date the app's current moment or set a
 * notification for it. CalcStart reads the spinners into from, to and planet on the UI thread. A
 * background task then fills the static result through CalcSignChanges or CalcHouseChanges, and
 * CalcEnd rebinds the list. Chart types 3 and 6 offer four fixed spans. Other types use a
 * year-range dialog that writes IndexFrom and IndexTo. The results, spinner positions and span
 * indexes are static, so they survive when the activity is recreated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro
{
	[Activity]
	public class SignChangesActivity : ThemeTextActBarActivity, IndexFromTo
	{
		Spinner spPlanet;
		Spinner spPeriod;
		ListView lv;
		Button btnCalcZod;
		Button btnCalcHouse;
		IEnumerable<SkyInstance> planets = SkyInstance.PlanetToIntegresy;
		/// <summary>
		/// Static, so OnCreate can rebind the last results when the screen is opened again.
		/// </summary>
		static List<IntegresDate> result;
		IntegresDateAdapter adapter;
		/// <summary>
		/// Index of the tapped row, or -1 when none is selected. Each new calculation resets it.
		/// </summary>
		int position = -1;
		/// <summary>
		/// These index into the lists built by SetYears. listFrom holds 32 entries, and index 31 is
		/// the Natal entry, meaning year 0. listTo index 2 is the current year plus 3.
		/// </summary>
		static int indexFrom = 31;
		static int indexTo = 2;
		static int posPl = 0;
		static int posPer = 0;
		SkyInstance planet;

		List<string> listFrom = new List<string>();
		List<string> listTo = new List<string>();

		List<int> yearFrom = new List<int>();
		List<int> yearTo = new List<int>();

		private SelectYearsRangeDialog dialogYearsRange;
		private int from;
		private int to;

		/// <summary>
		/// Set on the first back press that shows the save prompt, so a later back press leaves
		/// directly.
		/// </summary>
		private bool isBackPressed = false;

		public int IndexFrom
		{
			get { return indexFrom; } set { indexFrom = value; }
		}

		public int IndexTo
		{
			get { return indexTo; } set { indexTo = value; }
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			ActionBar.SetDisplayHomeAsUpEnabled(true);
			ActionBar.SetHomeButtonEnabled(true);
			ActionBar.Title = GetText (Resource.String.SignChangesTitle);

			SetContentView (Resource.Layout.SignChanges);

			spPlanet = FindViewById<Spinner>(Resource.Id.spinnerPlanet);
			spPeriod = FindViewById<Spinner>(Resource.Id.spinnerPeriod);
			lv = FindViewById<ListView>(Resource.Id.signChangesGrid);
			btnCalcZod = FindViewById<Button>(Resource.Id.calcZodButton);
			btnCalcHouse = FindViewById<Button>(Resource.Id.calcHouseButton);

			lv.ItemClick += lv_ItemClick; 

			if (StaticAstroData.IsTablet)
			{
				StaticAstroData.SetButtonFont (btnCalcZod, 20);
				StaticAstroData.SetButtonFont (btnCalcHouse, 20);
			}

			spPlanet.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, 
				planets.Select(s => s.SkyInstanceName).ToList());

			if (null != result)
			{
				lv.Adapter = adapter = new IntegresDateAdapter (this, result);
			}

			if (posPl < planets.Count())
			{
				spPlanet.SetSelection (posPl);
			}

			if (planets.Any())
			{
				btnCalcZod.Click += btnCalcZod_Click;
				// The house button is wired up only for chart type 0 or dual chart 14, and its
				// label depends on the chart type. Every other case hides it.
				if (StaticAstroData.ChartTypes == 0 || StaticAstroData.IsDualChart14)
				{
					btnCalcHouse.Click += btnCalcHouse_Click;
					if (StaticAstroData.ChartTypes == 3 || StaticAstroData.ChartTypes == 4)
					{
						btnCalcHouse.Text = GetString (Resource.String.V300ButtonCalcHouseDirect);
					}
					else if (StaticAstroData.ChartTypes == 6 || StaticAstroData.ChartTypes == 8)
					{
						btnCalcHouse.Text = GetString (Resource.String.V300ButtonCalcHouseComposit);
					}
					else
					{
						btnCalcHouse.Text = GetString (Resource.String.V300ButtonCalcHouse);
					}
				}
				else
					btnCalcHouse.Visibility = ViewStates.Gone;
			}
			else
			{
				btnCalcHouse.Visibility = ViewStates.Gone;

				btnCalcZod.Click += (sender, e) =>
					{
						Toast.MakeText(this, this.GetString(Resource.String.ErrorCalculate), ToastLength.Long).Show();
					};
			}

			// Four fixed spans, made from a start of Natal or the birth year and an end of the
			// current year plus 30 or plus 60. CalcStart decodes the spinner position back into
			// from and to.
			if (StaticAstroData.ChartTypes == 3 || StaticAstroData.ChartTypes == 6)
			{
				listFrom.Add (GetString (Resource.String.Natal));
				yearFrom.Add (0);
				listFrom.Add (StaticAstroData.PeopleBirthday.Year.ToString());
				yearFrom.Add (StaticAstroData.PeopleBirthday.Year);

				var from1 = StaticAstroData.CurrentDateTime.Year + 30;
				listTo.Add (from1.ToString());
				yearTo.Add (from1);
				var from2 = StaticAstroData.CurrentDateTime.Year + 60;
				listTo.Add (from2.ToString());
				yearTo.Add (from2);
				
				const string separator = " - ";
				var list = new List<string>();
				list.Add (listFrom[0] + separator + listTo[0]);
				list.Add (listFrom[0] + separator + listTo[1]);
				list.Add (listFrom[1] + separator + listTo[0]);
				list.Add (listFrom[1] + separator + listTo[1]);
				spPeriod.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, list);
				spPeriod.SetSelection (posPer);
			}
			else
			{
				// The spinner shows only the current range as a single entry. Touching it opens
				// the range dialog instead of the usual drop-down.
				SetYears (this, listFrom, yearFrom, listTo, yearTo);

				dialogYearsRange = new SelectYearsRangeDialog(listFrom, listTo, this, spPeriod);
				spPeriod.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, 
					new List<string>{ listFrom[indexFrom] + " - " + listTo[indexTo] });

				spPeriod.Touch += spPeriod_Touch;
			}
		}

		/// <summary>
		/// The span's years: the first entry, current-29 to current and Natal (year 0) to start from;
		/// current+1 to current+30 to end with. ExactAspectsActivity offers the same span.
		/// </summary>
		internal static void SetYears (Context context, List<string> listFrom, List<int> yearFrom, List<string> listTo, List<int> yearTo)
		{
			var currentYear = StaticAstroData.CurrentDateTime.Year;
			var from = currentYear - 30;

			// For example, if the birth year is 40 years before the current year, the first entry
			// is the birth year instead of current−30. This holds only for the chart kinds tested
			// here.
			if (StaticAstroData.IsDualChartReal || (StaticAstroData.IsNatal && (StaticAstroData.ChartTypes == 0 || StaticAstroData.ChartTypes == 14)))
			{
				if (StaticAstroData.PeopleBirthday.Year < from)
				{
					listFrom.Add (StaticAstroData.PeopleBirthday.Year.ToString());
					yearFrom.Add (StaticAstroData.PeopleBirthday.Year);
				}
				else
				{
					listFrom.Add (from.ToString());
					yearFrom.Add (from);
				}
			}
			else
			{
				listFrom.Add (from.ToString());
				yearFrom.Add (from);
			}

			// Thirty entries in ascending order, so indexes 1 through 30 run from current−29 up to
			// the current year.
			for (int i = 29; i >= 0; i--)
			{
				int value = currentYear - i;
				listFrom.Add (value.ToString());
				yearFrom.Add (value);
			}

			listFrom.Add (context.GetString (Resource.String.Natal));
			yearFrom.Add (0);

			for (int i = 1; i <= 30; i++)
			{
				int value = currentYear + i;
				listTo.Add (value.ToString());
				yearTo.Add (value);
			}
		}

		void spPeriod_Touch (object sender, View.TouchEventArgs e)
		{
			// On touch-up the spinner is reset to its single entry, and the dialog is shown unless
			// it reports that it was already shown.
			if (e.Event.ActionMasked == MotionEventActions.Up)
			{
				spPeriod.SetSelection(0);
				if (null != dialogYearsRange && !dialogYearsRange.WasShown)
				{
					dialogYearsRange.Show (FragmentManager, "dialog_fragment");
				}
			}
		}

		/// <summary>
		/// Must run on the UI thread before the background calculation, since it fills the from, to
		/// and planet fields that the calculation reads.
		/// </summary>
		ProgressDialog CalcStart(int resTitle)
		{
			posPl = spPlanet.SelectedItemPosition;

			if (StaticAstroData.ChartTypes == 3 || StaticAstroData.ChartTypes == 6)
			{
				posPer = spPeriod.SelectedItemPosition;
				// Positions 0 and 1 start from year 0 (Natal), and positions 2 and 3 start from
				// the birth year. Position 3, for example, gives the birth year to current+60.
				from = posPer < 2 ? 0 : yearFrom[1];
				to = posPer == 0 || posPer == 2 ? yearTo[0] : yearTo[1];
			}
			else
			{
				from = yearFrom[indexFrom];
				to = yearTo[indexTo];
			}
		
			planet = planets.ElementAt(spPlanet.SelectedItemPosition);

			// Both buttons stay disabled until CalcEnd, so a second calculation cannot overwrite
			// result while one is still running.
			btnCalcZod.Enabled = btnCalcHouse.Enabled = false;

			ProgressDialog dialog = ProgressDialog.Show(this, GetString(Resource.String.ProgDialogCalcTitle), 
				GetString(resTitle), true);

			dialog.SetProgressStyle (ProgressDialogStyle.Spinner);
			dialog.Show ();
			return dialog;
		}

		/// <summary>
		/// A new adapter is needed because the old one caches rows built from the previous list.
		/// Resetting position stops a stale index from being used on the new result.
		/// </summary>
		void CalcEnd(ProgressDialog dialog)
		{
			btnCalcZod.Enabled = btnCalcHouse.Enabled = true;

			lv.Adapter = adapter = new IntegresDateAdapter (this, result);
			position = -1;

			dialog.Cancel ();
			dialog.Dismiss ();
		}

		async void btnCalcZod_Click (object sender, EventArgs e)
		{
			ProgressDialog dialog = CalcStart (Resource.String.ProgDialogCalcSignChangesText);

			await Task.Run(() => CalcSignChanges());

			CalcEnd (dialog);
		}

		async void btnCalcHouse_Click (object sender, EventArgs e)
		{
			ProgressDialog dialog = CalcStart (Resource.String.ProgDialogCalcHouseChangesText);

			await Task.Run(() => CalcHouseChanges());

			CalcEnd (dialog);
		}

		void CalcSignChanges()
		{
			// Types 3–4 use the progressed calculation and types 5–8 use the direct one. Their
			// last argument is true only for types 4 and 8. Every other type uses the plain sign
			// calculation.
			if (StaticAstroData.ChartTypes > 2 && StaticAstroData.ChartTypes < 9)
			{
				if (StaticAstroData.ChartTypes < 5)
				{
					result = StaticAstroData.Adc.GetIntegresProgr(planet, from, to, false, 
						StaticAstroData.ChartTypes == 4);
				}
				else
				{
					result = StaticAstroData.Adc.GetIntegresDirect(planet, from, to, false, 
						StaticAstroData.ChartTypes == 8);
				}
			}
			else
			{
				result = StaticAstroData.Adc.GetIntegres(planet,from, to);
			}
		}

		void CalcHouseChanges()
		{
			if (StaticAstroData.ChartTypes > 2 && StaticAstroData.ChartTypes < 9)
			{
				if (StaticAstroData.ChartTypes < 5)
				{
					// The same routing as for signs, with the house flag set to true. Types
					// outside 3–8 use GetHouseChanges.
					result = StaticAstroData.Adc.GetIntegresProgr(planet, from, to, true, 
						StaticAstroData.ChartTypes == 4);
				}
				else
				{
					result = StaticAstroData.Adc.GetIntegresDirect(planet, from, to, true, 
						StaticAstroData.ChartTypes == 8);
				}
			}
			else
			{
				result = StaticAstroData.Adc.GetHouseChanges(planet,from, to);
			}
		}

		void lv_ItemClick (object sender, AdapterView.ItemClickEventArgs e)
		{
			position = e.Position;
			adapter.SetSelection(position);
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			menu.Add (0, 1, 1, GetString (Resource.String.SaveState));
			menu.Add (0, 2, 2, GetString (Resource.String.SetNotification));
			return base.OnCreateOptionsMenu (menu);
		}

		public override bool OnMenuItemSelected (int featureId, IMenuItem item)
		{
			switch (item.ItemId) 
			{
				// Saves the selected row's local date and GMT offset as the current moment, leaves
				// natal mode, and returns to the previous screen. This happens only for chart
				// types 0, 1, 3–8 and 14, or composite-plus-transit.
				case 1:
					if (position > -1)
					{
						var zod = result [position];

						if (StaticAstroData.ChartTypes < 2 || StaticAstroData.ChartTypes == 14 
							|| (StaticAstroData.ChartTypes >= 3 && StaticAstroData.ChartTypes <= 8) 
							|| StaticAstroData.IsCompositPlusTransit)
						{
							StaticAstroData.IsNatal = false;
							StaticAstroData.CurrentDateTime = zod.DateCicleLocal;
							StaticAstroData.CurrentGmt = zod.GmtValue;
							base.OnBackPressed ();
						}
						else
						{
							Toast.MakeText(this, this.GetString(Resource.String.TransitInDualMessage), ToastLength.Short).Show();
						}
					}
					else
					{
						Toast.MakeText(this, this.GetString(Resource.String.NotSelectItemToast), ToastLength.Short).Show();
					} 
					break;

				case 2:
					if (position > -1)
					{
						var zod = result [position];
						var now = DateTime.Now;
						// A notification is offered only for a date still in the future. A past
						// date is shown next to the current time instead.
						if (now < zod.DateCicleLocal)
						{
							var dialog = new SetNotificationDialog (zod, now);
							dialog.Show(FragmentManager, "dialog_fragment");
						}
						else
						{
							StaticAstroData.ShowMessage(this, zod.DateCicleLocal.ToString() + " < " + now.ToString(), false);
						}
					}
					else
					{
						StaticAstroData.ShowMessage(this, this.GetString(Resource.String.NotSelectItemToast), false);
					}
					break;

				// Any other item, including the action bar home button, goes through the save
				// prompt in OnBackPressed.
				default:
					OnBackPressed();
					break;
			}

			return base.OnMenuItemSelected (featureId, item);
		}

		public override void OnBackPressed ()
		{
			// With a row selected and a chart type that allows saving, the first back press asks
			// whether to adopt that date. Either answer then leaves the screen.
			if (position > -1)
			{
				if (StaticAstroData.ChartTypes < 2 || StaticAstroData.ChartTypes == 14 
					|| (StaticAstroData.ChartTypes >= 3 && StaticAstroData.ChartTypes <= 8) 
					|| StaticAstroData.IsCompositPlusTransit)
				{
					if (!isBackPressed)
					{
						isBackPressed = true;

						var date = result [position];

						new AlertDialog.Builder (this).SetPositiveButton (GetString (Resource.String.MessageYes), 
							delegate(object sender, DialogClickEventArgs args) 
							{
								StaticAstroData.IsNatal = false;
								StaticAstroData.CurrentDateTime = date.DateCicleLocal;
								StaticAstroData.CurrentGmt = date.GmtValue;
								base.OnBackPressed ();
							}).SetNegativeButton (GetString (Resource.String.MessageNo), delegate(object sender, DialogClickEventArgs args) 
								{
									base.OnBackPressed ();
								}).SetMessage (GetString (Resource.String.SaveState) + "?")
						.SetTitle (date.DateCicleLocal.ToString()).Show ();
					}
					else
					{
						base.OnBackPressed ();
					}
				}
				else
				{
					base.OnBackPressed ();
				}
			}
			else
			{
				base.OnBackPressed ();
			}
		}
	}
}
