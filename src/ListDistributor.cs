/*
 * Lists dated aspect events for the current chart and lets the user filter them, pick one and act
 * on it. On first start the activity shows a progress dialog, runs the calculation for the current
 * chart type on a background task, sorts the results by local date and shows them through a
 * PredictionDateAdapter. Three spinners fed by PredictionFilterAdapter narrow the list by transit
 * object, natal object or house, and aspect, while an optional checkbox hides or restores Moon
 * events. Menu items and the back button act on the selected row, mainly by setting
 * StaticAstroData.CurrentDateTime to its date before leaving.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using Android.Graphics;
using Android.Views;
using Android.Graphics.Drawables;
using Java.Util;
using System.Xml.Serialization;
using SQLite;
using System.Threading.Tasks;

namespace AstrologicalChartsPro
{
    /// <summary>
    /// Rotation and screen-size changes do not recreate the activity, so the running calculation,
    /// dialog and results are kept; NoHistory drops it from the back stack once the user leaves it.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, NoHistory = true, MainLauncher = false)]
    public class PredictionDatesActivity : ThemeTextActBarActivity
    {
        /// <summary>
        /// Besides showing progress, a non-null dialog marks that OnStart has already started the
        /// calculation and attached the handlers.
        /// </summary>
        ProgressDialog dialog;
        /// <summary>
        /// Adapter over the working list, shown when no filter is set or when a filter matches
        /// nothing.
        /// </summary>
        PredictionDateAdapter defaultAdapter;
        Spinner spTransit;
        Spinner spNatal;
        Spinner spAspect;
        ListView lv;
        CheckBox chbOrderByPlanet;
        List<PredictionFilterItem> itemsTransit, itemsNatal, itemsAspect;
        /// <summary>
        /// resultsAll is the working set, possibly with Moon events removed; resultsSave is the
        /// complete date-sorted set it is restored from. Both stay null until the calculation
        /// finishes.
        /// </summary>
        IEnumerable<AspectDual> resultsAll;
        IEnumerable<AspectDual> resultsSave;
        /// <summary>
        /// True when the chart has no separate natal side; the natal spinner is then hidden and a
        /// transit filter matches either side of an aspect.
        /// </summary>
        bool noNatal;
        /// <summary>
        /// Set once the go-to dialog has been offered, so a later back press leaves without asking.
        /// </summary>
        bool isBackPressed;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            ActionBar.SetHomeButtonEnabled(true);
            ActionBar.Title = GetText(Resource.String.predictionDates_title);
            SetContentView(Resource.Layout.PredictionDates);
            spTransit = FindViewById<Spinner>(Resource.Id.spTransitPlanet);
            spNatal = FindViewById<Spinner>(Resource.Id.spNatalPlanet);
            spAspect = FindViewById<Spinner>(Resource.Id.spAspect);
            lv = FindViewById<ListView>(Resource.Id.progressDatesList);
            chbOrderByPlanet = FindViewById<CheckBox>(Resource.Id.chbOrderByPlanet);
            PredictionFilterItem empty = new PredictionFilterItem();
            // No natal side means chart type 0 that is not natal, or types 3 to 5 with
            // HideNatalInReturnProgres set.
            noNatal = (!StaticAstroData.IsNatal && StaticAstroData.ChartTypes == 0) ||
                ((StaticAstroData.ChartTypes >= 3 && StaticAstroData.ChartTypes <= 5) && StaticAstroData.HideNatalInReturnProgres);
            if (noNatal) {
                spNatal.Visibility = ViewStates.Gone;
                FindViewById<TextView>(Resource.Id.txtHdrNatal).Visibility = ViewStates.Gone;
                // The natal list keeps only the empty entry so that spinner position 0 still
                // indexes it in AspectFilter; transit choices come from the first object list,
                // limited to fully used objects with Id below 100.
                itemsNatal = new List<PredictionFilterItem> { empty };
                itemsTransit = SkyInstanceNameValue.ListInstance.Where(i => i.Instance.IsFullUse0 && (i).Instance.Id < 100).Select(s => new PredictionFilterItem(s)).ToList();
                itemsTransit.Insert(0, empty);
            } else {
                // Transit choices come from the second object list with the same Id limit; natal
                // choices are all fully used objects followed by the houses.
                itemsTransit = SkyInstanceNameValue2.ListInstance2.Where(i => i.Instance.IsFullUse1 && (i).Instance.Id < 100).Select(s => new PredictionFilterItem(s)).ToList();
                itemsTransit.Insert(0, empty);
                itemsNatal = SkyInstanceNameValue.ListInstanceFullUse.Select(s => new PredictionFilterItem(s)).ToList();
                itemsNatal.AddRange(HouseSetting.ListHouseSettings.Select(h => new PredictionFilterItem(h)));
                itemsNatal.Insert(0, empty);
            }
            itemsAspect = Aspect.ListActiveAspects.Select(i => new PredictionFilterItem(i)).ToList();
            // Every filter list starts with the empty entry, and AspectFilter reads position 0 as
            // no filter for that spinner.
            itemsAspect.Insert(0,empty);

            spTransit.Adapter = new PredictionFilterAdapter(this, itemsTransit);
            spNatal.Adapter = new PredictionFilterAdapter(this, itemsNatal);
            spAspect.Adapter = new PredictionFilterAdapter(this, itemsAspect);

            // The Moon checkbox is offered only for chart types below 2 or composite plus transit,
            // outside heliocentric mode; it is checked here before OnStart attaches its handler,
            // so this does not fire it.
            if ((StaticAstroData.ChartTypes < 2 || StaticAstroData.IsCompositPlusTransit) && !AstroDataContext.IsHelioCentr) {
                chbOrderByPlanet.Checked = true;
            } else {
                chbOrderByPlanet.Visibility = ViewStates.Gone;
            }
            // A tap marks the row in whichever PredictionDateAdapter is shown; the menu and back
            // handling read it back as SelectedObject.
            lv.ItemClick += (sender, e) => {
                var adapter = lv.Adapter as PredictionDateAdapter;
                if (adapter != null)
                    adapter.SetSelection(e.Position);
            };
        }
        /// <summary>
        /// Checked restores the full sorted set; unchecked removes Moon events, on either side when
        /// there is no natal side, otherwise only a transit Moon. The default adapter is rebuilt
        /// and the spinner filters reapplied on top.
        /// </summary>
        void chbOrderByPlanet_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e) {
            if(resultsAll != null)
            {
                if (e.IsChecked)
                    resultsAll = resultsSave;
                else resultsAll = noNatal ? resultsAll.Where(a=>!(a.EnumTranzit == Planet.Moon || a.Natal == Planet.Moon)) : resultsAll.Where(a => a.EnumTranzit != Planet.Moon);
                defaultAdapter = new PredictionDateAdapter(this, resultsAll.ToList());
                AspectFilter();
            }
        }

        void sp_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            AspectFilter();
        }

        /// <summary>
        /// Does nothing until results exist. Filters combine: transit "Mars" plus an aspect keeps
        /// rows whose TranzitName is "Mars" and whose AspectName matches. If nothing matches, the
        /// default list is shown rather than an empty one.
        /// </summary>
        void AspectFilter()
        {
            if (resultsAll != null)
            {
                var itemTramsit = itemsTransit[spTransit.SelectedItemPosition];
                var itemNatal = itemsNatal[spNatal.SelectedItemPosition];
                var itemAspect = itemsAspect[spAspect.SelectedItemPosition];
                if (spTransit.SelectedItemPosition == 0 && spNatal.SelectedItemPosition == 0 && spAspect.SelectedItemPosition == 0)
                {
                    lv.Adapter = defaultAdapter;
                    return;
                }
                var results = resultsAll;
                if (noNatal)
                {
                    if (spTransit.SelectedItemPosition > 0)
                    {
                        // Choosing the Moon searches resultsSave instead of resultsAll, so Moon
                        // events hidden by the checkbox are still found.
                        if (string.Equals(itemTramsit.Name, "Moon"))
                        {
                            results = resultsSave.Where(s => string.Equals(s.TranzitName, itemTramsit.Name) || string.Equals(s.NatalName, itemTramsit.Name));
                        }
                        else results = results.Where(s => string.Equals(s.TranzitName, itemTramsit.Name) || string.Equals(s.NatalName, itemTramsit.Name));
                    }
                }
                else {
                    if (spTransit.SelectedItemPosition > 0)
                    {
                        if (string.Equals(itemTramsit.Name, "Moon"))
                        {
                            results = resultsSave.Where(s => string.Equals(s.TranzitName, itemTramsit.Name));
                        }
                        else results = results.Where(s => string.Equals(s.TranzitName, itemTramsit.Name));
                    }
                    if (spNatal.SelectedItemPosition > 0)
                    {
                        results = results.Where(s => string.Equals(s.NatalName, itemNatal.Name));
                    }
                }
                if (spAspect.SelectedItemPosition > 0)
                {
                    results = results.Where(s => string.Equals(s.AspectName, itemAspect.Name));
                }
                // The Where chain is deferred and runs against its source only when Any and ToList
                // enumerate it.
                if (results.Any())
                {
                    lv.Adapter = new PredictionDateAdapter(this, results.ToList());
                }
                else
                {
                    lv.Adapter = defaultAdapter;
                }
            }
        }
        protected override void OnStart()
        {
            base.OnStart();
            // Runs only on the first start; later starts keep the results and handlers already in
            // place.
            if (dialog == null)
            {
                dialog = ProgressDialog.Show(this, GetString(Resource.String.ah_wait),
                    GetString(Resource.String.calculations), true);
                dialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                // CalcAsps returns at its first await, so the handlers below are attached while
                // the calculation still runs; until it ends, AspectFilter and the checkbox handler
                // see null results and do nothing.
                CalcAsps();
                if ((StaticAstroData.ChartTypes < 2 || StaticAstroData.IsCompositPlusTransit) && !AstroDataContext.IsHelioCentr)
                {
                    chbOrderByPlanet.CheckedChange += chbOrderByPlanet_CheckedChange;
                }
                spTransit.ItemSelected += sp_ItemSelected;
                spNatal.ItemSelected += sp_ItemSelected;
                spAspect.ItemSelected += sp_ItemSelected;
            }
        }

        /// <summary>
        /// The work runs on a thread-pool task; the code after await resumes on the UI thread,
        /// where the list and dialog can be updated.
        /// </summary>
        async void CalcAsps() {

            dialog.Show();

            await Task.Run(() => {
                DoCalcAsps();
            });
            // OrderBy is deferred, so resultsSave remains a query that sorts again whenever it is
            // enumerated.
            resultsSave = resultsAll.OrderBy(a => a.DateCicleLocal);
            resultsAll = resultsSave;
            lv.Adapter = defaultAdapter = new PredictionDateAdapter(this, resultsAll.ToList());
            dialog.Cancel();
            dialog.Dismiss();
        }

        /// <summary>
        /// Menu ids 1 to 4 match the cases in OnMenuItemSelected; only the notification item is
        /// always added, the others depend on chart type and whether the chart is natal.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (StaticAstroData.ChartTypes == 1 || (StaticAstroData.ChartTypes == 0 && StaticAstroData.IsNatal))
            {
                menu.Add(0, 1, 1, GetString(Resource.String.b_interpretation));
            }
            if (StaticAstroData.ChartTypes < 2 || StaticAstroData.IsCompositPlusTransit)
            {
                menu.Add(0, 2, 2, GetString(Resource.String.predictionDates_bOkButton));
            }
            if (StaticAstroData.ChartTypes > 0 || !StaticAstroData.IsNatal)
            {
                menu.Add(0, 3, 3, GetString(Resource.String.action_go_to));
            }
            menu.Add(0, 4, 4, GetString(Resource.String.b_notification));
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            int id = item.ItemId;
            switch (id)
            {
                case 1:
                    var adapter1 = lv.Adapter as PredictionDateAdapter;
                    if (adapter1 != null)
                        adapter1.GoToInterpretation();
                    break;
                case 2:
                    var adapter2 = lv.Adapter as PredictionDateAdapter;
                    if (adapter2 != null)
                        adapter2.SetPeriodAspect((bool)noNatal);
                    break;
                // Going to a date calls the base OnBackPressed directly, skipping the confirmation
                // dialog of the override below.
                case 3:
                    var adapter3 = lv.Adapter as PredictionDateAdapter;
                    if (adapter3 != null)
                    {
                        var aspDuo = adapter3.SelectedObject;
                        if (aspDuo != null)
                        {
                            StaticAstroData.CurrentDateTime = aspDuo.DateCicleLocal;
                            base.OnBackPressed();
                        }
                        else Toast.MakeText(this, GetString(Resource.String.b_not_selected), ToastLength.Short).Show();
                    }
                    break;
                // A notification is offered only for a future date; a past date yields a message
                // comparing it with the current time.
                case 4:
                    var adapter4 = lv.Adapter as PredictionDateAdapter;
                    if (adapter4 != null)
                    {
                        var aspDuo = adapter4.SelectedObject;
                        if (aspDuo != null)
                        {
                            DateTime now = DateTime.Now;
                            if (now < aspDuo.DateCicleLocal)
                                new SetNotificationDialog(aspDuo, now).Show(FragmentManager, "dialog_fragment");
                            else StaticAstroData.ShowMessage(this, aspDuo.DateCicleLocal.ToString() + " < " + now.ToString(), false);
                        }
                        else Toast.MakeText(this, GetString(Resource.String.b_not_selected), ToastLength.Short).Show();
                    }
                    break;
                // Any other id, including the action bar home button, goes through the overridden
                // OnBackPressed and may ask for confirmation.
                default:
                    OnBackPressed();
                    break;
            }
            return base.OnMenuItemSelected(featureId, item);
        }
      
        /// <summary>
        /// With chart type above 0 or a non-natal chart and a selected row, the first back press
        /// asks whether to make that date current, and either button leaves. Closing the dialog any
        /// other way leaves isBackPressed set, so the next press leaves directly.
        /// </summary>
        public override void OnBackPressed()
        {
            var adapter = lv.Adapter as PredictionDateAdapter;
            if (adapter != null)
            {
                if(StaticAstroData.ChartTypes > 0 || !StaticAstroData.IsNatal)
                {
                    var aspDuo = adapter.SelectedObject;
                    if (aspDuo != null && !isBackPressed)
                    {
                        isBackPressed = true;
                        new Android.App.AlertDialog.Builder(this).SetPositiveButton(GetString(Resource.String.b_setAsCurrent), (sender, args) => {
                            StaticAstroData.CurrentDateTime = aspDuo.DateCicleLocal;
                            base.OnBackPressed();
                        }).SetNegativeButton(GetString(Resource.String.Clear), (sender, args) => {
                            base.OnBackPressed();
                        }).SetMessage(GetString(Resource.String.action_go_to) + "?")
                        .SetTitle(aspDuo.DateCicleLocal.ToString())
                        .Show();
                        return;
                    }
                }
            }
            base.OnBackPressed();
        }

        /// <summary>
        /// Runs on the background task and only fills resultsAll, choosing the calculation by chart
        /// type; for types 3 to 5, HideNatalInReturnProgres selects the variants ending in 1, e.g.
        /// type 4 with the flag set calls GetAspectWorkProgres1(true). Types 0, 2 and unlisted
        /// types use the default branch.
        /// </summary>
        void DoCalcAsps() {
            switch (StaticAstroData.ChartTypes)
            {
                case 1:
                    resultsAll = StaticAstroData.Adc.GetAspectWorkTranzit();
                    break;
                case 3:
                    if (StaticAstroData.HideNatalInReturnProgres) resultsAll = StaticAstroData.Adc.GetAspectWorkProgres1(false);
                    else resultsAll = StaticAstroData.Adc.GetAspectWorkProgresses(false);
                    break;
                case 4:
                    if (StaticAstroData.HideNatalInReturnProgres) resultsAll = StaticAstroData.Adc.GetAspectWorkProgres1(true);
                    else resultsAll = StaticAstroData.Adc.GetAspectWorkProgresses(true);
                    break;
                case 5:
                    if (StaticAstroData.HideNatalInReturnProgres) resultsAll = StaticAstroData.Adc.GetAspectWorkMinorProgres1();
                    else resultsAll = StaticAstroData.Adc.GetAspectWorkMinorProgres();
                    break;
                case 6:
                    resultsAll = StaticAstroData.Adc.GetAspectWorkDirections();
                    break;
                case 7:
                    resultsAll = StaticAstroData.Adc.GetAspectWorkCircles();
                    break;
                case 8:
                    resultsAll = StaticAstroData.Adc.GetAspectWorkProfections();
                    break;
                default:
                    // Natal or composite plus transit charts use the transit calculation; every
                    // other chart uses the calendar one.
                    if (StaticAstroData.IsNatal || StaticAstroData.IsCompositPlusTransit)
                        resultsAll = StaticAstroData.Adc.GetAspectWorkTranzit();
                    else
                        resultsAll = StaticAstroData.Adc.GetAspectWorkCalendar();
                    break;
            }
        }
    }
    public class PredictionFilterAdapter : BaseAdapter<PredictionFilterItem> {

        List<PredictionFilterItem> items;
        Activity act;

        public PredictionFilterAdapter(Activity context, List<PredictionFilterItem> list) {
            act = context;
            items = list;
        }

        public override long GetItemId(int position) {
            return position;
        }


        public override PredictionFilterItem this[int position]
        {
            get { return items[position]; }
        }

        public override int Count {
            get { return items.Count; }
        }

        /// <summary>
        /// A fresh row is inflated on every call; an item with a positive ResId shows only its
        /// icon, any other shows its Text and hides the icon.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items[position];
            View view = act.LayoutInflater.Inflate(Resource.Layout.grebs_settings_item_text_nopadding, null);
            if (item.ResId > 0)
            {
                view.FindViewById<ImageView>(Resource.Id.iconPlanetnp).SetImageResource(item.ResId);
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.txtNoImage).Text = item.Text;
                view.FindViewById<ImageView>(Resource.Id.iconPlanetnp).Visibility = ViewStates.Gone;
            }
            return view;
        }
    }
}
