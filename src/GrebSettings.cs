/*
 * Shows an editable list of chart-object settings in which each row is bound to one ObjectSetting,
 * so toggling a radio button writes straight back to that object. The fragment builds its view
 * once over the shared LotInstance.ListLotInst, and PlanetAdapter turns each item into a row. When
 * another screen sets the static IsListChanged flag, the next OnStart refreshes the rows and, if
 * the list size changed, scrolls to the last item. In dual mode every row also gets a second, blue
 * set of controls for the second chart, stored in the properties ending in 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using Android.Views;
using Android.Graphics;
using SQLite;
using Android.Media;
using Android.Graphics.Drawables;
using Android.Support.V4.App;

namespace AstrologicalChartsPro
{
    /// <summary>
    /// grebs settings
    /// </summary>
    public class GrebSettingsFragment : FragmentView
    {
        /// <summary>
        /// is List Changed
        /// </summary>
        public static bool IsListChanged { get; set; }

        /// <summary>
        /// Item count as of the last time the list was shown; OnStart compares it with the current
        /// count to detect added or removed items.
        /// </summary>
        int count;
        ListView listPlanet;
        PlanetAdapter adapter;
        /// <summary>
        /// When true, rows use the dual layouts with extra controls for a second chart.
        /// </summary>
        bool isDual;

        public GrebSettingsFragment(bool dual) {
            isDual = dual;
        }

        /// <summary>
        /// Called when the fragment should create its view object hierarchy,
        /// either dynamically or via XML layout inflation.
        /// </summary>
        /// <param name="inflater">
        /// The LayoutInflater object that can be used to inflate
        /// any views in the fragment,
        /// </param>
        /// <param name="container">This is the parent view that the fragment's
        /// UI should be attached to.  The fragment should not add the view itself,
        /// but this can be used to generate the LayoutParams of the view.</param>
        /// <param name="savedInstanceState">If non-null, this fragment is being
        /// re-constructed from a previous saved state as given here.</param>
        ///
        /// <returns type="View">
        /// Return the View for the fragment's UI, or null.
        /// </returns>
        ///
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The view is cached in the inherited field, so the layout, list and adapter are built
            // only on the first call and later calls return the same view.
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.grebs_settings, null);

                listPlanet = (ListView)view.FindViewById<ListView>(Resource.Id.listPlanet);
                listPlanet.Adapter = adapter = new PlanetAdapter(Activity, LotInstance.ListLotInst, isDual);
                // This is OnStart's baseline; left at zero, the first refresh after any change
                // would scroll to the end even if the size had not changed.
                count = LotInstance.ListLotInst.Count;
            }
            return view;
        }

        public override void OnStart() {
            base.OnStart();
            // The flag is cleared before refreshing so that one change causes one refresh;
            // NotifyDataSetChanged makes the adapter re-read the shared list it holds.
            if (IsListChanged) {
                IsListChanged = false;
                adapter.NotifyDataSetChanged();
                // Only a change in size moves the list: with 5 stored and 6 now, AlwaysScroll is
                // set, position 5 (the last item) is selected and 6 becomes the new baseline. An
                // in-place edit leaves the position alone.
                if (count != LotInstance.ListLotInst.Count) {
                    listPlanet.TranscriptMode = TranscriptMode.AlwaysScroll;
                    listPlanet.SetSelection(LotInstance.ListLotInst.Count - 1);
                    count = LotInstance.ListLotInst.Count;
                }
            }
        }
    }

    /// <summary>
    /// Planet adapter.
    /// </summary>
    public class PlanetAdapter : BaseAdapter<ObjectSetting> {

        /// <summary>
        /// Held as a sequence, so the indexer and Count go through LINQ ElementAt and Count(),
        /// which index directly when the source is an IList and otherwise walk it from the start.
        /// </summary>
        IEnumerable<ObjectSetting> objects;
        Activity act;
        bool isDual;

        public PlanetAdapter(Activity context, IEnumerable<ObjectSetting> skyInsts, bool dual) {
            act = context;
            objects = skyInsts;
            isDual = dual;
        }

        public override long GetItemId(int position) {
            return position;
        }

        public override ObjectSetting this[int position]
        {
            get { return objects.ElementAt(position); }
        }

        public override int Count {
            get { return objects.Count(); }
        }

        /// <summary>
        /// Opens the editor activity; the "IdGreb" extra is added only when the sender is an
        /// ImageButton whose Tag holds the row's ObjectSetting, otherwise the editor starts without
        /// it.
        /// </summary>
        private void BtnEdit_Click(object sender, EventArgs e) {
            Intent intent = new Intent(act, typeof(GrebEditorActivity));
            var btn = sender as ImageButton;
            if(btn != null) {
                var grebSetting = btn.Tag as ObjectSetting;
                if(grebSetting != null) {
                    intent.PutExtra("IdGreb", grebSetting.Id);
                }
            }
            act.StartActivity(intent);
        }

        /// <summary>
        /// convertView is never reused: every call inflates a fresh row, so the change handlers
        /// attached below always belong to a view that shows this item.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var planet = objects.ElementAt(position);
            View view = null;
            // An item with a positive ResourceId gets an icon row, with an edit button if it is a
            // LotInstance; any other item gets a text-only row. Each choice has a dual variant.
            if (planet.ResourceId > 0) {
                if (planet is LotInstance) {
                    view = isDual ? act.LayoutInflater.Inflate(Resource.Layout.grebs_settings_item_edit_dual, null) :
                        act.LayoutInflater.Inflate(Resource.Layout.grebs_settings_item_edit, null);
                    var btnEdit = view.FindViewById<ImageButton>(Resource.Id.btnEdit);
                    // In dark mode the edit button uses the light icon; the button also copies the
                    // row's background and carries the item in its Tag for BtnEdit_Click.
                    if (StaticAstroData.IsDarkMode) btnEdit.SetImageResource(Resource.Drawable.button_edit_light);
                    btnEdit.Tag = planet as Java.Lang.Object;
                    btnEdit.Background = view.Background;
                    btnEdit.Click += BtnEdit_Click;
                } else {
                    view = isDual ? act.LayoutInflater.Inflate(Resource.Layout.grebs_settings_item_dual, null) :
                            act.LayoutInflater.Inflate(Resource.Layout.grebs_settings_item, null);
                }
                // The icon comes from GetResourceId(), not from the ResourceId value tested above.
                view.FindViewById<ImageView>(Resource.Id.iconPlanet).SetImageResource(planet.GetResourceId());
            } else {
                view = isDual ? act.LayoutInflater.Inflate(Resource.Layout.grebs_settings_item_text_dual, null) :
                            act.LayoutInflater.Inflate(Resource.Layout.grebs_settings_item_text, null);
            }

            var txt = view.FindViewById<TextView>(Resource.Id.txtPlanetName);
            txt.Text = planet.SkyInstanceName;
            if (planet is LotInstance) {
                var lot = planet as LotInstance;
                // A lot's formula is appended directly after its name, with no separator.
                txt.Text += lot.Formula;
            }
            var rbNoUse0 = view.FindViewById<RadioButton>(Resource.Id.rbNoUse0);
            // Checked is set before the handler is attached, so loading the stored value does not
            // write it back; after that, each change of a button stores its new state in the
            // matching property of the item.
            rbNoUse0.Checked = planet.NoUse0;
            rbNoUse0.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs e) {
                planet.NoUse0 = e.IsChecked;
            };

            var rbCalcOnlyAsp0 = view.FindViewById<RadioButton>(Resource.Id.rbCalcOnlyAsp0);
            rbCalcOnlyAsp0.Checked = planet.UseButNoAsp0;
            rbCalcOnlyAsp0.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs e) {
                planet.UseButNoAsp0 = e.IsChecked;
            };

            var rbCalcAsp0 = view.FindViewById<RadioButton>(Resource.Id.rbCalcAsp0);
            rbCalcAsp0.Checked = planet.UseAndCalcAsp0;
            rbCalcAsp0.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs e) {
                planet.UseAndCalcAsp0 = e.IsChecked;
            };

            var rbShowAsp0 = view.FindViewById<RadioButton>(Resource.Id.rbShowAsp0);
            rbShowAsp0.Checked = planet.UseAndDrawAsp0;
            rbShowAsp0.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs e) {
                planet.UseAndDrawAsp0 = e.IsChecked;
            };
            // The second-chart controls exist only in the dual layouts; they are tinted blue,
            // headed by StaticAstroData.Radix2Info, and write to the properties ending in 1.
            if (isDual) {
                var txtRadix2 = view.FindViewById<TextView>(Resource.Id.txtPlanetName1);
                txtRadix2.Text = StaticAstroData.Radix2Info;
                txtRadix2.SetTextColor(Color.Blue);
                var rbNoUse1 = view.FindViewById<RadioButton>(Resource.Id.rbNoUse1);
                rbNoUse1.SetTextColor(Color.Blue);
                rbNoUse1.Checked = planet.NoUse1;
                rbNoUse1.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs e) {
                    planet.NoUse1 = e.IsChecked;
                };
                var rbCalcOnlyAsp1 = view.FindViewById<RadioButton>(Resource.Id.rbCalcOnlyAsp1);
                rbCalcOnlyAsp1.SetTextColor(Color.Blue);
                rbCalcOnlyAsp1.Checked = planet.UseButNoAsp1;
                rbCalcOnlyAsp1.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs e) {
                    planet.UseButNoAsp1 = e.IsChecked;
                };

                var rbCalcAsp1 = view.FindViewById<RadioButton>(Resource.Id.rbCalcAsp1);
                rbCalcAsp1.SetTextColor(Color.Blue);
                rbCalcAsp1.Checked = planet.UseAndCalcAsp1;
                rbCalcAsp1.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs e) {
                    planet.UseAndCalcAsp1 = e.IsChecked;
                };

                var rbShowAsp1 = view.FindViewById<RadioButton>(Resource.Id.rbShowAsp1);
                rbShowAsp1.SetTextColor(Color.Blue);
                rbShowAsp1.Checked = planet.UseAndDrawAsp1;
                rbShowAsp1.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs e) {
                    planet.UseAndDrawAsp1 = e.IsChecked;
                };
            }
            return view;
        }
    }
}
