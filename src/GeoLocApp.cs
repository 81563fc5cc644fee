/*
 * Lets the user pick which astrological chart to build and set its options, then stores the
 * choices in the static StaticAstroData state and in persisted settings before returning to the
 * caller. ChartSelectorActivity first shows a checked list of chart kinds, with option panels that
 * depend on the selected row. The options menu can swap this for a fuller parameters layout, and
 * any other menu item saves. Return charts compute their cycle dates on a BackgroundWorker before
 * the chart type is committed. The two adapters render StaticAstroData.CicleDates and
 * StaticAstroData.ListHarmonic rows with a background colour chosen by dark mode.
 */
namespace AstrologicalChartsPro
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using Android.App;
	using Android.Content;
	using Android.Content.PM;
	using Android.OS;
	using Android.Runtime;
	using Android.Views;
	using Android.Widget;
	using Java.Security;
	
	using Android.Util;
	using Android.Graphics;
	using System.Text;
	using Java.Lang;
	using Android.Locations;

	/// <summary>
	/// Light-themed entry point that adds nothing to ChartSelectorActivity except its theme.
	/// Declaring orientation and screen-size changes means Android does not restart the activity on
	/// rotation, so the current layout and the allParameters mode survive.
	/// </summary>
	[Activity(Theme = "@android:style/Theme.Holo.Light", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation |Android.Content.PM.ConfigChanges.ScreenSize)]
	public class ChartSelectorActivityLight : ChartSelectorActivity
	{
	
	}

	/// <summary>
	/// Dark-themed twin of the light variant, with the same rotation handling.
	/// </summary>
	[Activity(Theme = "@style/ThemeDark2", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation |Android.Content.PM.ConfigChanges.ScreenSize)]
	public class ChartSelectorActivityDark : ChartSelectorActivity
	{
	
	}

	[Activity]
	public class ChartSelectorActivity : Activity
	{
		/// <summary>
		/// These label lists are static and are filled only when empty, so they are built once per
		/// process in the language active at that time. Every later instance reuses them.
		/// </summary>
		private static List<string> listCharts = new List<string> ();
		private static List<string> listMonthProgres = new List<string> ();
		private static List<string> listYearProgres = new List<string> ();
		private static List<string> listDegreeProfect = new List<string> ();
		private static List<string> listYearProfect = new List<string> ();
		
		private bool allParameters;
		private BackgroundWorker bw;
		private ProgressDialog dialog;

		
		private ListView lvCharts;
		private Spinner spReturns, spCharts, spArcs, spDegreeProf, spYearProf, spYearProgr, spMonthProgr;
		private CheckBox chbSlowHouses, chbShowNatal, chbProgrByTransit, chbRevDir, chbShowTransit;
		private LinearLayout llReturns, llArcs, llProfect;
		private int chartType;
		
		/// <summary>
		/// Loads saved settings into StaticAstroData before any instance exists. Out-of-range
		/// values are ignored or replaced with defaults. For example, a stored "GrebMoney" of 0 or
		/// 1 gives 30 degrees, and a stored "CiclePlanet" of 5 leaves YearType unchanged.
		/// </summary>
		static ChartSelectorActivity()
		{
			int num = System.Convert.ToInt32(SettingsDataContext.Sdc["CiclePlanet"]);
			if (num < 4)
				StaticAstroData.YearType = num;
			
			num = System.Convert.ToInt32(SettingsDataContext.Sdc["CirclePlanet"]);
			if (num < 3)
				StaticAstroData.MonthType = num;
				
			num = System.Convert.ToInt32(SettingsDataContext.Sdc["GrebMoney"]);
			// Save() writes the same four keys back, so these reads and those writes must keep the
			// same key names.
			if (num > 1)
			     StaticAstroData.DegreesProfect = num;
			else StaticAstroData.DegreesProfect = 30;
			
			num = System.Convert.ToInt32(SettingsDataContext.Sdc["GrebLove"]);
			if (num > 1)
			     StaticAstroData.YearsProfect = num;
			else StaticAstroData.YearsProfect = 1;
		}
		
		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			
			this.ActionBar.SetDisplayHomeAsUpEnabled(true);
			this.ActionBar.SetHomeButtonEnabled(true);
			this.ActionBar.Title = this.GetText(Resource.String.chartSelect);
			if (StaticAstroData.IsDarkMode) {
				this.ActionBar.SetIcon(Resource.Drawable.selectorIconDark);
				this.SetTheme(Resource.Style.ThemeDark2);
			}
			else {
				this.ActionBar.SetIcon(Resource.Drawable.selectorIconLight);
				this.SetTheme(Resource.Style.ThemeLight2);
			}
		
			// The order of these entries defines the chart-type indexes. SetParamsVisible, Save
			// and StaticAstroData.ChartTypes all rely on it: 7 is arc directions, 8 and 9 are the
			// two "Duei" entries, 10 is solar returns, and so on.
			if (listCharts.Count == 0) {
				listCharts.Add(this.GetString(Resource.String.askTransitFromNow));
				listCharts.Add(this.GetString(Resource.String.askTransitFromDate));
				listCharts.Add(this.GetString(Resource.String.askSolarToNatal));
				listCharts.Add(this.GetString(Resource.String.askProgresReturn));
				listCharts.Add(this.GetString(Resource.String.askNatalAspectsByPlanet));
				listCharts.Add(this.GetString(Resource.String.askNatalAspectsByPlanetWithTransit));
				listCharts.Add(this.GetString(Resource.String.askNatalAspectsByPlanetWithHarmonics));
				listCharts.Add(this.GetString(Resource.String.askArcDirect));
				listCharts.Add(this.GetString(Resource.String.aspMoneyDuei));
				listCharts.Add(this.GetString(Resource.String.aspLoveDuei));
				listCharts.Add(this.GetString(Resource.String.askSolarReturns));
				listCharts.Add(this.GetString(Resource.String.askSolarReturnsYears));
				listCharts.Add(this.GetString(Resource.String.askTransitsForYear));
				listCharts.Add(this.GetString(Resource.String.askTransitsForMonth));
				listCharts.Add(this.GetString(Resource.String.askTransitsForDate));
			}

			SetContentView(Resource.Layout.chartselector);

			lvCharts = this.FindViewById<ListView> (Resource.Id.lw);
			lvCharts.ChoiceMode = ChoiceMode.Single;
			lvCharts.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItemChecked, listCharts);
			// Restores the last chart type both as the checked row and as the scrolled-to row.
			lvCharts.SetItemChecked(StaticAstroData.ChartTypes, true);
			lvCharts.SetSelection(StaticAstroData.ChartTypes);
			
			llReturns = this.FindViewById<LinearLayout>(Resource.Id.llReturns);
			spReturns = this.FindViewById<Spinner>(Resource.Id.spReturns);
			spReturns.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, SkyInstance.Planets7.Select(p => p.SkyInstanceName).ToList());
			// In heliocentric mode the planet spinners are disabled and keep their default
			// position, and Save() then skips storing ReturnPlanet and CirclePlanet.
			if (AstroDataContext.IsHelioCentr) 
			     spReturns.Enabled = false;
			else spReturns.SetSelection(StaticAstroData.ReturnPlanet);
			chbShowNatal = this.FindViewById<CheckBox>(Resource.Id.chbShowNatal);
			chbShowNatal.Checked = !StaticAstroData.HideNatalInReturnProgres; 
			chbSlowHouses = this.FindViewById<CheckBox>(Resource.Id.chbHouses);
			chbSlowHouses.Checked = StaticAstroData.PredToBirthday; 
			chbShowTransit = this.FindViewById<CheckBox>(Resource.Id.chbShowTransit);
			chbShowTransit.Checked = StaticAstroData.ShowTransitCompMid;

			llArcs = this.FindViewById<LinearLayout>(Resource.Id.llArcs);
			spArcs = this.FindViewById<Spinner>(Resource.Id.spArcs);
			spArcs.Adapter = new ArrayAdapter<string> (this, Android.Resource.Layout.SimpleSpinnerDropDownItem, SkyInstance.Planets10.Select(p => p.SkyInstanceName).ToList());
			if (AstroDataContext.IsHelioCentr) 
			     spArcs.Enabled = false;
			else spArcs.SetSelection(StaticAstroData.CirclePlanet);
				
			llProfect = this.FindViewById<LinearLayout>(Resource.Id.llProfect);
			spDegreeProf = this.FindViewById<Spinner>(Resource.Id.spDegrProf);
			// Builds 18 labels: 2° to 12° (11 items), then 15, 30, 60, 90, 120, 180 and 360
			// degrees.
			if (listDegreeProfect.Count == 0) {
				for (int i = 2; i < 13; i++)
					listDegreeProfect.Add(i.ToString() + "°");
				listDegreeProfect.Add("15°");
				listDegreeProfect.Add("30°");
				listDegreeProfect.Add("60°");
				listDegreeProfect.Add("90°");
				listDegreeProfect.Add("120°");
				listDegreeProfect.Add("180°");
				listDegreeProfect.Add("360°");
			}
			spDegreeProf.Adapter = new ArrayAdapter<string> (this, Android.Resource.Layout.SimpleSpinnerDropDownItem, listDegreeProfect);
			// Spinner positions are treated as indexes into StaticAstroData.ListDegreesProfect, so
			// that list must hold the degree values in the same order as these labels.
			spDegreeProf.SetSelection(StaticAstroData.ListDegreesProfect.IndexOf(StaticAstroData.DegreesProfect));
			
			spYearProf = this.FindViewById<Spinner>(Resource.Id.spYearProf);
			// Builds 10 labels for 1 to 10 years. Position p stands for p + 1 years, so
			// YearsProfect 3 selects position 2.
			if (listYearProfect.Count == 0) {
				var years = this.GetString(Resource.String.years);
				var fifthYears = this.GetString(Resource.String.fifthYears);
				listYearProfect.Add("1 " + this.GetString(Resource.String.year));
				for (int i = 2; i < 5; i++)
					listYearProfect.Add(i.ToString() + " " + years);
				for (int i = 5; i < 11; i++)
					listYearProfect.Add(i.ToString() + " " + fifthYears);
			}
			spYearProf.Adapter = new ArrayAdapter<string> (this, Android.Resource.Layout.SimpleSpinnerDropDownItem, listYearProfect);
			spYearProf.SetSelection(StaticAstroData.YearsProfect - 1);

			// Must run after every panel field is assigned, because it reads and sets all of them.
			SetParamsVisible();
			
			lvCharts.ItemClick += new EventHandler<Android.Widget.AdapterView.ItemClickEventArgs> (ListViewItemClick);
		}
		
		/// <summary>
		/// Shows only the option panels that apply to the checked chart type. Row 7 shows the arc
		/// planet spinner, row 8 the profection spinners, and rows 3 to 5 the show-natal and houses
		/// checkboxes. Rows 9 and 10 show show-natal, with the return planet spinner for row 9
		/// only. Rows 11 and 12 show only the transit checkbox. Every other row hides all panels.
		/// </summary>
		private void SetParamsVisible()
		{
			if (lvCharts.CheckedItemPosition == 7 || lvCharts.CheckedItemPosition == 8) 
			{
				llReturns.Visibility = chbSlowHouses.Visibility = chbShowNatal.Visibility = chbShowTransit.Visibility = ViewStates.Gone;
				if (lvCharts.CheckedItemPosition == 7) {
					llProfect.Visibility = ViewStates.Gone;
					llArcs.Visibility = ViewStates.Visible;
				}
				else {
					llArcs.Visibility = ViewStates.Gone;
					llProfect.Visibility = ViewStates.Visible;
				}
			}
			else if (lvCharts.CheckedItemPosition >= 3 && lvCharts.CheckedItemPosition <= 5)
			{
				llProfect.Visibility = llReturns.Visibility = llArcs.Visibility = chbShowTransit.Visibility = ViewStates.Gone;
				chbShowNatal.Visibility = chbSlowHouses.Visibility = ViewStates.Visible;
			}
			else if (lvCharts.CheckedItemPosition == 9 || lvCharts.CheckedItemPosition == 10) 
			{
				chbSlowHouses.Visibility = chbShowTransit.Visibility = llArcs.Visibility = llProfect.Visibility = ViewStates.Gone;
				llReturns.Visibility = lvCharts.CheckedItemPosition == 9 ? ViewStates.Visible : ViewStates.Gone;
				chbShowNatal.Visibility = ViewStates.Visible;
			}
			else if (lvCharts.CheckedItemPosition == 11 || lvCharts.CheckedItemPosition == 12) 
			{
				llArcs.Visibility = llProfect.Visibility = chbSlowHouses.Visibility = chbShowNatal.Visibility = llReturns.Visibility = ViewStates.Gone;
				chbShowTransit.Visibility = ViewStates.Visible;
			}
			else llArcs.Visibility = llProfect.Visibility = chbSlowHouses.Visibility = chbShowNatal.Visibility = chbShowTransit.Visibility = llReturns.Visibility = ViewStates.Gone;
		}
		
		/// <summary>
		/// Re-evaluates panel visibility whenever the user checks another chart row.
		/// </summary>
		public void ListViewItemClick (object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
		{	
			SetParamsVisible();
		}
		
		
		/// <summary>
		/// Copies the widget states into StaticAstroData and persists the profection and
		/// progression choices. It then either returns at once or, for chart types 9 and 10,
		/// computes the cycle dates first. Profection values are saved in both modes because both
		/// layouts contain those spinners.
		/// </summary>
		private void Save()
		{
			StaticAstroData.PredToBirthday = chbSlowHouses.Checked;
			StaticAstroData.HideNatalInReturnProgres = !chbShowNatal.Checked;
			StaticAstroData.ShowTransitCompMid = chbShowTransit.Checked;
			if (!AstroDataContext.IsHelioCentr) {
				StaticAstroData.ReturnPlanet = spReturns.SelectedItemPosition; 
				StaticAstroData.CirclePlanet = spArcs.SelectedItemPosition;
			}
			// Converts the spinner position back to degrees. For example, position 0 gives the
			// first entry of ListDegreesProfect.
			StaticAstroData.DegreesProfect = StaticAstroData.ListDegreesProfect[spDegreeProf.SelectedItemPosition];
			SettingsDataContext.SetInt("GrebMoney", StaticAstroData.DegreesProfect);
			StaticAstroData.YearsProfect = spYearProf.SelectedItemPosition + 1;
			SettingsDataContext.SetInt("GrebLove", StaticAstroData.YearsProfect);

			// In parameters mode the chart comes from spCharts, because the list view is no longer
			// on screen. The progression spinners exist only in that layout.
			if (allParameters) {
				chartType = spCharts.SelectedItemPosition;

				StaticAstroData.ProgresTransit = chbProgrByTransit.Checked;
				StaticAstroData.ReverseDirection = chbRevDir.Checked;

				StaticAstroData.YearType = spYearProgr.SelectedItemPosition;
				SettingsDataContext.SetInt("CiclePlanet", StaticAstroData.YearType);
				StaticAstroData.MonthType = spMonthProgr.SelectedItemPosition;
				SettingsDataContext.SetInt("CirclePlanet", StaticAstroData.MonthType);
			}
			else chartType = lvCharts.CheckedItemPosition;

			// Types 9 and 10 need StaticAstroData.SetCicleDates to run before the chart is shown.
			// ChartTypes is therefore set only in the completion handler, after the dates are
			// ready.
			if (chartType == 9 || chartType == 10) {
				// The worker is created once per activity, so a second save while dates are
				// computing, or after they finished, starts nothing new.
				if (bw == null) {
					bw = new BackgroundWorker();
					bw.WorkerSupportsCancellation = true;
					bw.DoWork += bw_DoWork;
					bw.RunWorkerCompleted += bw_RunWorkerCompleted;
					
					dialog = ProgressDialog.Show(this, this.GetString(Resource.String.wait), this.GetString(Resource.String.arcsCalc), true);
					dialog.SetProgressStyle(ProgressDialogStyle.Spinner);
					dialog.Show();
					
					bw.RunWorkerAsync();
				}
			}
			else {
				StaticAstroData.ChartTypes = chartType;
				OnBackPressed();
			}
		}
		
		/// <summary>
		/// Runs after SetCicleDates finishes. It closes the progress dialog, commits the chart type
		/// and leaves the activity.
		/// </summary>
		void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			dialog.Cancel();		
			dialog.Dismiss();
			StaticAstroData.ChartTypes = chartType;
			OnBackPressed();
		}
		
		/// <summary>
		/// Runs on the worker thread and performs the slow cycle-date computation for the chosen
		/// chart type.
		/// </summary>
		void bw_DoWork(object sender, DoWorkEventArgs e)
		{
			StaticAstroData.SetCicleDates(chartType);
		}
		
		/// <summary>
		/// The parameters button switches to the full layout and hides itself, so it can be used
		/// only once. Every other item, including the home/up button enabled in OnCreate, saves and
		/// closes.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Resource.Id.btParams) {
				item.SetVisible(false);
				allParameters = true;
				SetParametersView();
			}
			else Save();
			
			return base.OnOptionsItemSelected(item);
		}
		
		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.menu, menu);
			return base.OnCreateOptionsMenu(menu);
		}
		
		/// <summary>
		/// Replaces the content view with the parameters layout. The fields still point to the
		/// detached widgets of the old layout, so each shared widget is looked up again and given
		/// the old adapter, selection or checked state before the field is overwritten. The order
		/// within each pair matters: read the old widget, then reassign. lvCharts is not replaced,
		/// and its checked row seeds spCharts.
		/// </summary>
		private void SetParametersView()
		{
			SetContentView(Resource.Layout.parameters);
			
			spCharts = this.FindViewById<Spinner>(Resource.Id.spCharts);
			spCharts.Adapter = new ArrayAdapter<string> (this, Android.Resource.Layout.SimpleSpinnerDropDownItem, listCharts);
			spCharts.SetSelection(lvCharts.CheckedItemPosition);
			
			var spinnerTemp = spReturns;
			spReturns = this.FindViewById<Spinner>(Resource.Id.spReturns);
			spReturns.Adapter = spinnerTemp.Adapter;
			spReturns.SetSelection(spinnerTemp.SelectedItemPosition);
			
			spinnerTemp = spArcs;
			spArcs = this.FindViewById<Spinner>(Resource.Id.spArcs);
			spArcs.Adapter = spinnerTemp.Adapter;
			spArcs.SetSelection(spinnerTemp.SelectedItemPosition);
			
			var checkTemp = chbShowNatal.Checked;
			chbShowNatal = this.FindViewById<CheckBox>(Resource.Id.chbShowNatal);
			chbShowNatal.Checked = checkTemp;
			checkTemp = chbSlowHouses.Checked;
			chbSlowHouses = this.FindViewById<CheckBox>(Resource.Id.chbHouses);
			chbSlowHouses.Checked = checkTemp;
			checkTemp = chbShowTransit.Checked;
			chbShowTransit = this.FindViewById<CheckBox>(Resource.Id.chbShowTransit);
			chbShowTransit.Checked = checkTemp;

			chbProgrByTransit = this.FindViewById<CheckBox>(Resource.Id.chbDinamToPreviousTransit);
			chbProgrByTransit.Checked = StaticAstroData.ProgresTransit; 
			chbRevDir = this.FindViewById<CheckBox>(Resource.Id.chbReverseDirection);
			chbRevDir.Checked = StaticAstroData.ReverseDirection; 
			
			spYearProgr = this.FindViewById<Spinner>(Resource.Id.spYearProgr);
			// Positions here map directly to StaticAstroData.YearType, which the static
			// constructor accepts only below 4, matching these four entries.
			if (listYearProgres.Count == 0) {
				listYearProgres.Add(this.GetString(Resource.String.Sun));
				listYearProgres.Add(this.GetString(Resource.String.Moon));
				listYearProgres.Add(this.GetString(Resource.String.mPoint));
				listYearProgres.Add(this.GetString(Resource.String.MoonNode));
			}
			spYearProgr.Adapter = new ArrayAdapter<string> (this, Android.Resource.Layout.SimpleSpinnerDropDownItem, listYearProgres);
			spYearProgr.SetSelection(StaticAstroData.YearType);
						
			spMonthProgr = this.FindViewById<Spinner>(Resource.Id.spMonthProgr);
			// Three entries, matching the limit of 3 that the static constructor applies to
			// MonthType.
			if (listMonthProgres.Count == 0) {
				listMonthProgres.Add(this.GetString(Resource.String.speedByDateChange));
				listMonthProgres.Add(this.GetString(Resource.String.speedByMoonDay));
				listMonthProgres.Add(this.GetString(Resource.String.speedByDateOnly));
			}
			spMonthProgr.Adapter = new ArrayAdapter<string> (this, Android.Resource.Layout.SimpleSpinnerDropDownItem, listMonthProgres);
			spMonthProgr.SetSelection(StaticAstroData.MonthType);
			
			spinnerTemp = spDegreeProf;
			spDegreeProf = this.FindViewById<Spinner>(Resource.Id.spDegrProf);
			spDegreeProf.Adapter = spinnerTemp.Adapter;
			spDegreeProf.SetSelection(spinnerTemp.SelectedItemPosition);
			
			spinnerTemp = spYearProf;
			spYearProf = this.FindViewById<Spinner>(Resource.Id.spYearProf);
			spYearProf.Adapter = spinnerTemp.Adapter;
			spYearProf.SetSelection(spinnerTemp.SelectedItemPosition);
		}
	}

	/// <summary>
	/// Lists the computed cycle dates, holding the list that StaticAstroData.CicleDates returned
	/// when the adapter was constructed. An item's id is its position.
	/// </summary>
	public class ReturnsAdapter : BaseAdapter<CicleDate>
	{
		protected List<CicleDate> returnsDate;
		protected Activity act;
		
		public ReturnsAdapter (Activity context)
		{
			act = context;
			returnsDate = StaticAstroData.CicleDates;
		}
		public override long GetItemId (int position)
		{
			return position;
		}
		
		public override CicleDate this [int position] 
		{  
			get { return returnsDate[position]; }
		}
		
		public override int Count
		{
			get { return returnsDate.Count; }
		}
		
		/// <summary>
		/// Reuses convertView when given, otherwise inflates histlistitem. Each row shows the local
		/// date through ToStringOptimalWeek, the GMT text and the IsRetrograde text. The text turns
		/// blue while natal display is enabled.
		/// </summary>
		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			var item = returnsDate[position];
			View view = convertView;

			if (view == null)
				view = act.LayoutInflater.Inflate(Resource.Layout.histlistitem, null);
			if (StaticAstroData.IsDarkMode) view.SetBackgroundColor (Color.DarkGray); 
			else view.SetBackgroundColor (Color.LightGray);
			
			var tvDate = view.FindViewById<TextView> (Resource.Id.tvTime);
			var tvMessage = view.FindViewById<TextView> (Resource.Id.tvMessage);
			var tvLat = view.FindViewById<TextView> (Resource.Id.tvLat);
			
			tvDate.Text = StaticAstroData.ToStringOptimalWeek(item.DateCicleLocal);
			tvMessage.Text = item.GmtValueShow;
			tvLat.Text = item.IsRetrograde;
			if (!StaticAstroData.HideNatalInReturnProgres) {
				tvDate.SetTextColor(Color.Blue); 
				tvMessage.SetTextColor(Color.Blue);
				tvLat.SetTextColor(Color.Blue);
			}
			return view;
		}
	}	
	
	/// <summary>
	/// Lists harmonic labels by reading StaticAstroData.ListHarmonic on every call, so the count
	/// and rows follow the current contents of that list.
	/// </summary>
	public class HarmonicsAdapter : BaseAdapter<string>
	{
		private Activity act;
		
		public HarmonicsAdapter (Activity context)
		{
			act = context;
		}
		
		public override long GetItemId (int position)
		{
			return position;
		}
		
		public override string this [int position] 
		{  
			get { return StaticAstroData.ListHarmonic[position].Value; }
		}
		
		public override int Count
		{
			get { return StaticAstroData.ListHarmonic.Count; }
		}
		
		/// <summary>
		/// Recycles convertView or inflates simplelistitem, sets the background colour for the
		/// current mode, and shows the Value of the harmonic at this position.
		/// </summary>
		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			View view = convertView;

			if (view == null)
				view = act.LayoutInflater.Inflate(Resource.Layout.simplelistitem, null);
			if (StaticAstroData.IsDarkMode) view.SetBackgroundColor (Color.DarkGray); 
			else view.SetBackgroundColor (Color.LightGray);
			
			view.FindViewById<TextView> (Resource.Id.tvText).Text = StaticAstroData.ListHarmonic[position].Value;
			return view;
		}
	}
}
