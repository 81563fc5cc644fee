/*
 * Settings screen for choosing which chart to show and how its returns, progressions and
 * profections are computed. The static constructor loads the saved progression and profection
 * settings into StaticAstroData once per process. OnCreate applies the theme, fills the static
 * label lists on first use and sets every widget to the current StaticAstroData value. Any options
 * item, including the home-up button enabled in OnCreate, makes OnOptionsItemSelected copy the
 * widgets back into StaticAstroData, store four of the values in SettingsDataContext and call
 * Save. Save stores the chosen chart type; positions 9 and 10 first run
 * StaticAstroData.SetCicleDates on a BackgroundWorker behind a progress dialog, and the activity
 * is left only after that work completes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro
{
    [Activity]
	public class ChartSelectorTabletActivity : Activity
	{
		#region  Поля

		/// <summary>
		/// List position picked in Save; it is kept in a field because bw_DoWork and
		/// bw_RunWorkerCompleted read it later on other calls.
		/// </summary>
		private int chartType;
        /// <summary>
        /// The label lists are static, so they are filled once from resources by the first OnCreate
        /// and reused by every later instance of the activity.
        /// </summary>
        private static List<string> listCharts;
		private static List<string> listMonthProgres;
        private static List<string> listYearProgres;
        private static List<string> listDegreeProfect;
        private static List<string> listYearProfect;

		private ListView lvCharts;
		private Spinner spReturns;
		private Spinner spArcs;
		private Spinner spYearProgr;
		private Spinner spMonthProgr;
        private Spinner spDegreeProf;
        private Spinner spYearProf;

		private CheckBox chbByBirthday;
		private CheckBox chbProgrByTransit;
		private CheckBox chbHideNatal;
		private CheckBox chbRevDir;
		private CheckBox chbShowTransit;

		/// <summary>
		/// Created in Save and never cleared, so each activity instance starts the worker at most
		/// once.
		/// </summary>
		private BackgroundWorker bw;
		private ProgressDialog dialog;

        #endregion

		#region  Конструктор

        /// <summary>
        /// Loads the saved settings before any instance exists. YearType is read from the
        /// "CiclePlanet" key and MonthType from "CirclePlanet", the same keys OnOptionsItemSelected
        /// writes them to. A stored year of 4 or more or a month of 3 or more is ignored, because
        /// only four year options and three month options exist. A stored profection value of 0 or
        /// 1 falls back to 30 degrees and 1 year.
        /// </summary>
        static ChartSelectorTabletActivity()
        {
            listCharts = new List<string>();
            listMonthProgres = new List<string>();
            listYearProgres = new List<string>();
            listDegreeProfect = new List<string>();
            listYearProfect = new List<string>();

            int year = Convert.ToInt32(SettingsDataContext.Sdc["CiclePlanet"]);
            if (year < 4) { StaticAstroData.YearType = year; }
            int month = Convert.ToInt32(SettingsDataContext.Sdc["CirclePlanet"]);
            if (month < 3) { StaticAstroData.MonthType = month; }

            int grebMoney = Convert.ToInt32(SettingsDataContext.Sdc["GrebMoney"]);
            if (grebMoney > 1) { StaticAstroData.DegreesProfect = grebMoney; }
            else { StaticAstroData.DegreesProfect = 30; }
            int grebLove = Convert.ToInt32(SettingsDataContext.Sdc["GrebLove"]);
            if (grebLove > 1) { StaticAstroData.YearsProfect = grebLove; }
            else { StaticAstroData.YearsProfect = 1; }
        }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Create your application here
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            ActionBar.SetHomeButtonEnabled(true);
            ActionBar.Title = GetText(Resource.String.titleActDiagramSettings);
            if (StaticAstroData.IsDarkMode)
            {
                ActionBar.SetIcon(Resource.Drawable.ic_action_important_t);
                SetTheme(Resource.Style.Theme_Custom_Dark);
            }
            else
            {
                ActionBar.SetIcon(Resource.Drawable.ic_action_important);
                SetTheme(Resource.Style.Theme_Custom);
            }

            SetContentView(Resource.Layout.DiagramSettings);

            // The order of this list defines the positions stored in StaticAstroData.ChartTypes, 0
            // to 14; Save's check for 9 and 10 depends on returnAny and progresSolDuga staying at
            // those positions.
            if (listCharts.Count == 0)
            {  
                listCharts.Add(GetString(Resource.String.radix));
                listCharts.Add(GetString(Resource.String.locality));
                listCharts.Add(GetString(Resource.String.returnSol));
                listCharts.Add(GetString(Resource.String.returnLun));
                listCharts.Add(GetString(Resource.String.returnMer));
                listCharts.Add(GetString(Resource.String.returnVen));
                listCharts.Add(GetString(Resource.String.returnMar));
                listCharts.Add(GetString(Resource.String.returnYup));
                listCharts.Add(GetString(Resource.String.returnSat));
                listCharts.Add(GetString(Resource.String.returnAny));
                listCharts.Add(GetString(Resource.String.progresSolDuga));
                listCharts.Add(GetString(Resource.String.progresMonthDuga));
                listCharts.Add(GetString(Resource.String.progresYearDuga));
                listCharts.Add(GetString(Resource.String.progresGrebMoney));
                listCharts.Add(GetString(Resource.String.progresGrebLove));
            }
            lvCharts = FindViewById<ListView>(Resource.Id.lvDiagramSettingsList);
            // Single choice mode makes CheckedItemPosition return the one row Save reads.
            lvCharts.ChoiceMode = ChoiceMode.Single;
            lvCharts.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItemChecked, listCharts);
            // SetItemChecked marks the current chart type, and SetSelection scrolls the list so
            // that row is visible.
            lvCharts.SetItemChecked(StaticAstroData.ChartTypes, true);
            lvCharts.SetSelection(StaticAstroData.ChartTypes);

            spReturns = FindViewById<Spinner>(Resource.Id.spReturns);
            spReturns.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, SkyInstance.Planets7.Select(p => p.SkyInstanceName).ToList());
            // In heliocentric mode the return and arc spinners are disabled and not set from
            // StaticAstroData, and OnOptionsItemSelected does not write them back either.
            if (AstroDataContext.IsHelioCentr) { spReturns.Enabled = false; }
            else { spReturns.SetSelection(StaticAstroData.ReturnPlanet); }

            spArcs = FindViewById<Spinner>(Resource.Id.spProgression);
            spArcs.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, SkyInstance.Planets10.Select(p => p.SkyInstanceName).ToList());
            if (AstroDataContext.IsHelioCentr) { spArcs.Enabled = false; }
            else { spArcs.SetSelection(StaticAstroData.CirclePlanet); }

            chbHideNatal = FindViewById<CheckBox>(Resource.Id.chbShowNatalInFuture);
            // The checkbox means the opposite of the stored flag: checked shows the natal chart,
            // so HideNatalInReturnProgres is false.
            chbHideNatal.Checked = !StaticAstroData.HideNatalInReturnProgres;
            chbByBirthday = FindViewById<CheckBox>(Resource.Id.chbProfectionByBirth);
            chbByBirthday.Checked = StaticAstroData.PredToBirthday;
            chbProgrByTransit = FindViewById<CheckBox>(Resource.Id.chbProgresByTransit);
            chbProgrByTransit.Checked = StaticAstroData.ProgresTransit;
            chbRevDir = FindViewById<CheckBox>(Resource.Id.chbRevDir);
            chbRevDir.Checked = StaticAstroData.ReverseDirection;
            chbShowTransit = FindViewById<CheckBox>(Resource.Id.chbTransitManyNatal);
            chbShowTransit.Checked = StaticAstroData.ShowTransitCompMid;

            spYearProgr = FindViewById<Spinner>(Resource.Id.spYearProgression);
            if (listYearProgres.Count == 0)
            {
                listYearProgres.Add(GetString(Resource.String.rbEqDuga));
                listYearProgres.Add(GetString(Resource.String.rb4CardPoints));
                listYearProgres.Add(GetString(Resource.String.rbConsPoints));
                listYearProgres.Add(GetString(Resource.String.rbMidleDug));
            }
            spYearProgr.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, listYearProgres);
            spYearProgr.SetSelection(StaticAstroData.YearType);

            spMonthProgr = FindViewById<Spinner>(Resource.Id.spMonthProgression);
            if (listMonthProgres.Count == 0)
            {
                listMonthProgres.Add(GetString(Resource.String.rbMidleDugMonth));
                listMonthProgres.Add(GetString(Resource.String.rbEqDugMonth));
                listMonthProgres.Add(GetString(Resource.String.rbAvailableSeg));
            }
            spMonthProgr.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, listMonthProgres);
            spMonthProgr.SetSelection(StaticAstroData.MonthType);

            spDegreeProf = FindViewById<Spinner>(Resource.Id.spProfectionDegrees);
            if (listDegreeProfect.Count == 0)
            {
                // Builds 18 labels: 2° to 12° (11 entries) followed by 15°, 30°, 60°, 90°, 120°,
                // 180° and 360°. Positions map to StaticAstroData.ListDegreesProfect in both
                // directions, so both lists must keep the same order.
                for (int i = 2; i < 13; i++) { listDegreeProfect.Add(i.ToString() + "°"); }
                listDegreeProfect.Add("15°"); listDegreeProfect.Add("30°"); listDegreeProfect.Add("60°");
                listDegreeProfect.Add("90°"); listDegreeProfect.Add("120°"); listDegreeProfect.Add("180°"); 
                listDegreeProfect.Add("360°");
            }
            spDegreeProf.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, listDegreeProfect);
            // The stored value is turned into a list position; for the default of 30, the position
            // is wherever 30 sits in ListDegreesProfect.
            spDegreeProf.SetSelection(StaticAstroData.ListDegreesProfect.IndexOf(StaticAstroData.DegreesProfect));

            spYearProf = FindViewById<Spinner>(Resource.Id.spProfectionYears);
            if (listYearProfect.Count == 0)
            {
                string s = GetString(Resource.String.years);
                string lot = GetString(Resource.String.lotYears);
                // Ten labels for 1 to 10 years, so position equals years minus one; for example,
                // YearsProfect 3 selects position 2.
                listYearProfect.Add("1 " + GetString(Resource.String.year));
                for (int i = 2; i < 5; i++) { listYearProfect.Add(i.ToString() + " " + s); }
                for (int i = 5; i < 11; i++) { listYearProfect.Add(i.ToString() + " " + lot); }
            }
            spYearProf.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, listYearProfect);
            spYearProf.SetSelection(StaticAstroData.YearsProfect - 1);
		}

		#endregion

		#region  Методы

		private void Save()
		{
            // Reads the chart type from the list rather than from StaticAstroData, which is
            // updated only after any background work has finished.
            chartType = lvCharts.CheckedItemPosition;
            if (chartType == 9 || chartType == 10)
            {
                if (bw == null)
                {
                    bw = new BackgroundWorker();
                    bw.WorkerSupportsCancellation = true;
                    bw.DoWork += new DoWorkEventHandler(bw_DoWork);
                    bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
                    // The dialog stays up until bw_RunWorkerCompleted closes it, which blocks
                    // further interaction while SetCicleDates runs.
                    dialog = ProgressDialog.Show(this, GetString(Resource.String.errorTextMessage), GetString(Resource.String.titleWaitString), true);
                    dialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                    dialog.Show();

                    // RunWorkerAsync is called from the UI thread, so the completed handler runs
                    // back on it and can touch the dialog and the activity.
                    bw.RunWorkerAsync();
                }
            }
            else
            {
                StaticAstroData.ChartTypes = chartType;
                OnBackPressed();
            }
		}

		private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			dialog.Cancel();
			dialog.Dismiss();
            // ChartTypes changes only after SetCicleDates has returned, so the chart type and the
            // computed dates are updated together before the activity is left.
            StaticAstroData.ChartTypes = chartType;
            OnBackPressed();
		}

		private void bw_DoWork(object sender, DoWorkEventArgs e)
		{
            // Runs on a worker thread with chartType 9 or 10, so it must not touch any view of
            // this activity.
            StaticAstroData.SetCicleDates(chartType);
		}

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
        	// lvCharts is set only in OnCreate; the null check skips the copy-back when the views
        	// were never bound.
        	if (lvCharts != null)
        	{
                if (!AstroDataContext.IsHelioCentr)
                {
                    // ReturnPlanet and CirclePlanet live only in StaticAstroData and are not
                    // written to settings, unlike the four values stored below.
                    StaticAstroData.ReturnPlanet = spReturns.SelectedItemPosition;

                    StaticAstroData.CirclePlanet = spArcs.SelectedItemPosition;
                }

                StaticAstroData.PredToBirthday = chbByBirthday.Checked;
                StaticAstroData.ProgresTransit = chbProgrByTransit.Checked;
                StaticAstroData.HideNatalInReturnProgres = !chbHideNatal.Checked;
                StaticAstroData.ShowTransitCompMid = chbShowTransit.Checked;
                StaticAstroData.ReverseDirection = chbRevDir.Checked;

                StaticAstroData.YearType = spYearProgr.SelectedItemPosition;
				SettingsDataContext.SetInt("CiclePlanet", StaticAstroData.YearType);
				StaticAstroData.MonthType = spMonthProgr.SelectedItemPosition;
				SettingsDataContext.SetInt("CirclePlanet", StaticAstroData.MonthType);

                // Turns the spinner position back into degrees using the same list OnCreate used
                // to pick the position.
                StaticAstroData.DegreesProfect = StaticAstroData.ListDegreesProfect[spDegreeProf.SelectedItemPosition];
                SettingsDataContext.SetInt("GrebMoney", StaticAstroData.DegreesProfect);

                // Adds one to the position; for example, position 4 stores 5 years.
                StaticAstroData.YearsProfect = spYearProf.SelectedItemPosition + 1;
                SettingsDataContext.SetInt("GrebLove", StaticAstroData.YearsProfect);

                // Save runs last, so every value stored above is in place before SetCicleDates
                // runs or the activity is left.
                Save();
        	}
            return base.OnOptionsItemSelected(item);
        }

		#endregion
	}
}
