using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro
{
	/// <summary>
	/// Lists the dates when a transiting body makes an exact aspect to another transiting body, or
	/// (Natal checked) to a natal body or house cusp of the chart, within a chosen year span, with
	/// the positions and houses at each date (AstroDataContext.GetAspectExactlyWork).
	/// </summary>
	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class ExactAspectsActivity : MyActivityText, IndexFromTo
	{
		Spinner spPeriod;
		Spinner spPlanet1;
		Spinner spAspect;
		Spinner spPlanet2;
		CheckBox chbNatal;
		Button btnCalc;
		ListView lv;

		List<SkyInstance> planets = SkyInstance.PlanetToExactAspects.ToList();
		List<SkyInstanceNameValue> natalPlanets = SkyInstanceNameValue.ListInstanceUse.ToList();
		List<KeyValuePair<HouseSetting, double>> natalHouses = StaticAstroData.Hb.GetHouseNameAngleFull.ToList();
		List<Aspect> aspects = Aspect.ListActiveAspects.ToList();

		/// <summary>
		/// Indexes into listFrom and listTo, kept for the next opening as in SignChangesActivity:
		/// 31 is the Natal entry (the chart's date), 0 the year after the current one.
		/// </summary>
		static int indexFrom = 31;
		static int indexTo = 0;

		List<string> listFrom = new List<string>();
		List<string> listTo = new List<string>();
		List<int> yearFrom = new List<int>();
		List<int> yearTo = new List<int>();

		SelectYearsRangeDialog dialogYearsRange;
		List<ExactAspectInfoDate> result;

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

			ActionBar.Title = GetText(Resource.String.AspectDetail);
			SetContentView(Resource.Layout.ExactAspects);

			spPeriod = FindViewById<Spinner>(Resource.Id.spinnerPeriod);
			spPlanet1 = FindViewById<Spinner>(Resource.Id.spinnerPlanet1);
			spAspect = FindViewById<Spinner>(Resource.Id.spinnerAspect);
			spPlanet2 = FindViewById<Spinner>(Resource.Id.spinnerPlanet2);
			chbNatal = FindViewById<CheckBox>(Resource.Id.chbNatal);
			btnCalc = FindViewById<Button>(Resource.Id.calcButton);
			lv = FindViewById<ListView>(Resource.Id.exactAspectsList);

			spPlanet1.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem,
				planets.Select(p => p.SkyInstanceName).ToList());
			spAspect.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem,
				aspects.Select(a => a.NameFull).ToList());
			SetSecondList();

			// A chart of the current moment without natal data has no natal positions to aim at,
			// as in PredictionDatesActivity.
			if (!StaticAstroData.IsNatal && StaticAstroData.ChartTypes == 0)
			{
				chbNatal.Visibility = ViewStates.Gone;
			}
			chbNatal.CheckedChange += (sender, e) => SetSecondList();

			SignChangesActivity.SetYears(this, listFrom, yearFrom, listTo, yearTo);
			dialogYearsRange = new SelectYearsRangeDialog(listFrom, listTo, this, spPeriod);
			spPeriod.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem,
				new List<string> { listFrom[indexFrom] + " - " + listTo[indexTo] });
			// The spinner only shows the range; a touch opens the range dialog instead of a list.
			spPeriod.Touch += (sender, e) =>
			{
				if (e.Event.ActionMasked == MotionEventActions.Up)
				{
					spPeriod.SetSelection(0);
					if (!dialogYearsRange.WasShown)
					{
						dialogYearsRange.Show(FragmentManager, "dialog_fragment");
					}
				}
			};

			btnCalc.Click += btnCalc_Click;
		}

		/// <summary>
		/// The second body: the transiting bodies, or with Natal checked the natal bodies followed
		/// by the natal house cusps.
		/// </summary>
		void SetSecondList()
		{
			var names = chbNatal.Checked
				? natalPlanets.Select(p => p.Instance.SkyInstanceName).Concat(natalHouses.Select(h => h.Key.HomeNameIvx))
				: planets.Select(p => p.SkyInstanceName);
			spPlanet2.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, names.ToList());
		}

		async void btnCalc_Click(object sender, EventArgs e)
		{
			int pos1 = spPlanet1.SelectedItemPosition;
			int pos2 = spPlanet2.SelectedItemPosition;
			int posAsp = spAspect.SelectedItemPosition;
			if (pos1 < 0 || pos2 < 0 || posAsp < 0)
			{
				Toast.MakeText(this, GetString(Resource.String.ErrorCalculate), ToastLength.Long).Show();
				return;
			}

			// Everything the search needs is read here, since it runs off the UI thread.
			var planet = planets[pos1];
			var aspect = aspects[posAsp];
			int from = yearFrom[indexFrom];
			int to = yearTo[indexTo];
			Func<List<ExactAspectInfoDate>> search;
			if (!chbNatal.Checked)
			{
				var planet2 = planets[pos2];
				search = () => StaticAstroData.Adc.GetAspectExactlyWork(planet, planet2, aspect, from, to);
			}
			else if (pos2 < natalPlanets.Count)
			{
				var natal = natalPlanets[pos2];
				search = () => StaticAstroData.Adc.GetAspectExactlyWork(planet, natal.Instance, natal.Value, aspect, from, to);
			}
			else
			{
				var house = natalHouses[pos2 - natalPlanets.Count];
				search = () => StaticAstroData.Adc.GetAspectExactlyWork(planet, house.Key, (float)house.Value, aspect, from, to);
			}

			btnCalc.Enabled = false;
			ProgressDialog dialog = ProgressDialog.Show(this, GetString(Resource.String.ProgDialogCalcTitle),
				GetString(Resource.String.calculai), true);

			result = await Task.Run(search);

			btnCalc.Enabled = true;
			lv.Adapter = new ExactAspectAdapter(this, result);
			dialog.Dismiss();

			if (result.Count == 0)
			{
				Toast.MakeText(this, GetString(Resource.String.NotFound), ToastLength.Short).Show();
			}
		}
	}

	/// <summary>
	/// One exact aspect a row: the date and its offset, then each side's body, position in the sign
	/// and house; a transit to a natal body also shows the transit's house in the natal chart.
	/// </summary>
	public class ExactAspectAdapter : BaseAdapter<ExactAspectInfoDate>
	{
		List<ExactAspectInfoDate> items;
		Activity act;

		public ExactAspectAdapter(Activity context, List<ExactAspectInfoDate> list)
		{
			act = context;
			items = list;
		}

		public override long GetItemId(int position) { return position; }

		public override ExactAspectInfoDate this[int position] { get { return items[position]; } }

		public override int Count { get { return items.Count; } }

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = items[position];
			View view = act.LayoutInflater.Inflate(Resource.Layout.ExactAspectsItem, null);

			SetText(view, Resource.Id.date, item.DateShow, item);
			SetText(view, Resource.Id.gmt, item.GmtValueShow, item);

			view.FindViewById<ImageView>(Resource.Id.planet1).SetImageResource(item.PlanetRes1);
			view.FindViewById<ImageView>(Resource.Id.zod1).SetImageResource(item.ValueZod1.Zod.ResourceId);
			SetText(view, Resource.Id.value1, item.ValueZod1.Value, item);
			SetText(view, Resource.Id.house1, item.HouseNumber1, item);
			SetText(view, Resource.Id.house1natal, item.HouseNumber2in1, item);

			// House rows have no body on the natal side; the house column names the cusp.
			if (item.PlanetRes2 > 0)
			{
				view.FindViewById<ImageView>(Resource.Id.planet2).SetImageResource(item.PlanetRes2);
			}
			else
			{
				view.FindViewById<ImageView>(Resource.Id.planet2).Visibility = ViewStates.Gone;
			}
			view.FindViewById<ImageView>(Resource.Id.zod2).SetImageResource(item.ValueZod2.Zod.ResourceId);
			SetText(view, Resource.Id.value2, item.ValueZod2.Value, item);
			SetText(view, Resource.Id.house2, item.HouseNumber2, item);

			return view;
		}

		static void SetText(View view, int id, string text, ExactAspectInfoDate item)
		{
			var tv = view.FindViewById<TextView>(id);
			if (string.IsNullOrEmpty(text))
			{
				tv.Visibility = ViewStates.Gone;
				return;
			}
			tv.Text = text;
			tv.SetTextColor(item.TextColor);
		}
	}
}
