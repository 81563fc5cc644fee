/*
 * Supplies the rows of an editor for aspect settings. Position 0 is a header holding a horary-mode
 * checkbox, and each later position shows one Aspect from Aspect.ListAspect. In each aspect row
 * the user picks one of four activity states and adjusts a general orb value plus up to four orb
 * values for planet groups; every button click calls an increment or decrement method on the
 * Aspect and then writes the stored value back into the row's text. IsOrb2 selects which orb set
 * is edited (the Delta…2 properties or the plain Delta… ones), which icon resource is used for
 * planets, and the text color. Edits go straight into the Aspect objects and StaticAstroData, not
 * into adapter state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro
{
    /// <summary>
    /// Adapter with one leading header row, so every adapter position is one higher than the index
    /// of its Aspect in the list.
    /// </summary>
    public class AspectAdapter : BaseAdapter<Aspect>
    {
        /// <summary>
        /// Activity used to read resources, inflate row layouts and create the ImageViews for
        /// planet icons.
        /// </summary>
        private Android.App.Activity act;
        /// <summary>
        /// Backing field for IsOrb2. GetView reads it each time a row is built to choose which orb
        /// set the row shows and edits.
        /// </summary>
        private bool isOrbSecond;
        /// <summary>
        /// Edge length in pixels of each planet icon. The constructor sets it before assigning
        /// IsOrb2 because the setter's queries scale bitmaps to this size.
        /// </summary>
        private int wh;
        /// <summary>
        /// Text color for the orb labels, values and buttons. It is chosen by the IsOrb2 setter, so
        /// dark mode is read only when that setter runs.
        /// </summary>
        private Color color;

        /// <summary>
        /// The setter recomputes the color and the four icon sequences. The sequences are deferred
        /// LINQ queries, so nothing is decoded here; each enumeration, such as each SetImage call,
        /// decodes and scales new bitmaps. Rows built before a change keep their old colors and
        /// handlers, and the setter does not ask the adapter to refresh.
        /// </summary>
        public bool IsOrb2
        {
            get => isOrbSecond;
            set
            {
                isOrbSecond = value;
                if (isOrbSecond)
                {
                    // Second-orb mode: blue text, and each planet's icon comes from its
                    // ResourceId2 drawable.
                    color = Color.Blue;
                    PlanetGroup1 = planets.Where(p => p.AspGroupNumber == 1).Select(b => Bitmap.CreateScaledBitmap(BitmapFactory.DecodeResource(act.Resources, b.ResourceId2), wh, wh, false));
                    PlanetGroup2 = planets.Where(p => p.AspGroupNumber == 2).Select(b => Bitmap.CreateScaledBitmap(BitmapFactory.DecodeResource(act.Resources, b.ResourceId2), wh, wh, false));
                    PlanetGroup3 = planets.Where(p => p.AspGroupNumber == 3).Select(b => Bitmap.CreateScaledBitmap(BitmapFactory.DecodeResource(act.Resources, b.ResourceId2), wh, wh, false));
                    PlanetGroup4 = planets.Where(p => p.AspGroupNumber == 4).Select(b => Bitmap.CreateScaledBitmap(BitmapFactory.DecodeResource(act.Resources, b.ResourceId2), wh, wh, false));
                }
                else
                {
                    // First-orb mode: white text in dark mode and black otherwise, with icons from
                    // GetResourceId().
                    color = StaticAstroData.IsDarkMode ? Color.White : Color.Black;
                    PlanetGroup1 = planets.Where(p => p.AspGroupNumber == 1).Select(b => Bitmap.CreateScaledBitmap(BitmapFactory.DecodeResource(act.Resources, b.GetResourceId()), wh, wh, false));
                    PlanetGroup2 = planets.Where(p => p.AspGroupNumber == 2).Select(b => Bitmap.CreateScaledBitmap(BitmapFactory.DecodeResource(act.Resources, b.GetResourceId()), wh, wh, false));
                    PlanetGroup3 = planets.Where(p => p.AspGroupNumber == 3).Select(b => Bitmap.CreateScaledBitmap(BitmapFactory.DecodeResource(act.Resources, b.GetResourceId()), wh, wh, false));
                    PlanetGroup4 = planets.Where(p => p.AspGroupNumber == 4).Select(b => Bitmap.CreateScaledBitmap(BitmapFactory.DecodeResource(act.Resources, b.GetResourceId()), wh, wh, false));
                }
            }
        }

        /// <summary>
        /// Read once when the adapter is created. The row handlers change the Aspect objects held
        /// in this list, and they do not replace the list.
        /// </summary>
        private List<Aspect> aspects = Aspect.ListAspect;
        /// <summary>
        /// Source for both the ShowGroup flags and the icon sequences. A planet's AspGroupNumber,
        /// from 1 to 4, decides which group section shows its icon.
        /// </summary>
        private IEnumerable<SkyInstance> planets = SkyInstance.Planets11;

        /// <summary>
        /// isOrb2 defaults to false, which puts the adapter in the plain Delta… orb mode.
        /// </summary>
        public AspectAdapter(Activity context, bool isOrb2 = false)
        {
            act = context;

            // Scales 16 density-independent units to pixels. For example, density 2.0 gives 32 and
            // density 1.5 gives 24.
            wh = Convert.ToInt32(16 * act.Resources.DisplayMetrics.Density);
            // Goes through the property rather than the field so that the color and icon queries
            // are set up. It must come after act and wh are assigned.
            IsOrb2 = isOrb2;
            // The flags are fixed here. A group with no planets has its section hidden in every
            // row, even if planet data changes later.
            ShowGroup1 = planets.Any(p => p.AspGroupNumber == 1);
            ShowGroup2 = planets.Any(p => p.AspGroupNumber == 2);
            ShowGroup3 = planets.Any(p => p.AspGroupNumber == 3);
            ShowGroup4 = planets.Any(p => p.AspGroupNumber == 4);
        }

        /// <summary>
        /// Deferred sequences built by the IsOrb2 setter. Enumerating one produces new Bitmap
        /// objects each time.
        /// </summary>
        public IEnumerable<Bitmap> PlanetGroup1 { get; private set; }
        public IEnumerable<Bitmap> PlanetGroup2 { get; private set; }
        public IEnumerable<Bitmap> PlanetGroup3 { get; private set; }
        public IEnumerable<Bitmap> PlanetGroup4 { get; private set; }

        public bool ShowGroup1 { get; private set; }
        public bool ShowGroup2 { get; private set; }
        public bool ShowGroup3 { get; private set; }
        public bool ShowGroup4 { get; private set; }

        /// <summary>
        /// The id equals the position, so the header has id 0.
        /// </summary>
        public override long GetItemId(int position) => position;

        /// <summary>
        /// Position 0 is the header and returns null. Position n returns aspects[n - 1].
        /// </summary>
        public override Aspect this[int position] => position > 0 ? aspects[position - 1] : null;
        /// <summary>
        /// One extra row for the header. For example, 12 aspects give a Count of 13, and position
        /// 12 maps to aspects[11].
        /// </summary>
        public override int Count => aspects.Count + 1;

        /// <summary>
        /// convertView is not reused. A new layout is inflated for every call, so the handlers
        /// attached below always start on fresh widgets and never pile up on a recycled view.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (position > 0)
            {
                var aspect = aspects[position - 1];

                View view = act.LayoutInflater.Inflate(Resource.Layout.grid_item_asp, null);
               
                var aspact1 = view.FindViewById<RadioButton>(Resource.Id.aspAct1);
                // The four radio buttons map to Active values 0, 1, 2 and 3. Each handler writes
                // only when its button becomes checked, so unchecking writes nothing. Checked is
                // set before the handler is attached, so filling in the row does not write back.
                aspact1.Checked = aspect.Active == 0;
                aspact1.CheckedChange += (sender, e) => { if (e.IsChecked) aspect.Active = 0; };
               
                var aspact2 = view.FindViewById<RadioButton>(Resource.Id.aspAct2);
                aspact2.Checked = aspect.Active == 1;
                aspact2.CheckedChange += (sender, e) => { if (e.IsChecked) aspect.Active = 1; };
               
                var aspactP = view.FindViewById<RadioButton>(Resource.Id.aspActP);
                aspactP.Checked = aspect.Active == 2;
                aspactP.CheckedChange += (sender, e) => { if (e.IsChecked) aspect.Active = 2; };
               
                var aspactA = view.FindViewById<RadioButton>(Resource.Id.aspActA);
                aspactA.Checked = aspect.Active == 3;
                aspactA.CheckedChange += (sender, e) => { if (e.IsChecked) aspect.Active = 3; };

                var aspectN = view.FindViewById<TextView>(Resource.Id.aspectN);
                aspectN.Text = aspect.NameAngle;

                // A positive ResourceId shows a drawable logo and hides the text symbol. Otherwise
                // the logo is hidden and the symbol text is drawn in the aspect's paint color.
                if (aspect.ResourceId > 0)
                {
                    view.FindViewById<ImageView>(Resource.Id.aspectLogo).SetImageResource(aspect.ResourceId);
                    view.FindViewById<TextView>(Resource.Id.aspectSymvol).Visibility = ViewStates.Gone;
                }
                else
                {
                    view.FindViewById<ImageView>(Resource.Id.aspectLogo).Visibility = ViewStates.Gone;
                    var aspectSymvol = view.FindViewById<TextView>(Resource.Id.aspectSymvol);
                    aspectSymvol.Text = aspect.Symvol;
                    aspectSymvol.SetTextColor(aspect.PaintInst.Color);
                }

                var tvOrbisDef = view.FindViewById<TextView>(Resource.Id.orbisDefault);
                var tvOrb = view.FindViewById<TextView>(Resource.Id.orb_def_val);
                var btn_1_b_2 = view.FindViewById<Button>(Resource.Id.btn_1b2);
                var btn_1_b_10 = view.FindViewById<Button>(Resource.Id.btn_01b1);
                var btn_1_a_2 = view.FindViewById<Button>(Resource.Id.btn_1a2);
                var btn_1_a_10 = view.FindViewById<Button>(Resource.Id.btn_01a1);

                // The default orb label, its value and its four buttons all use the mode color.
                tvOrbisDef.SetTextColor(color);
                tvOrb.SetTextColor(color);
                btn_1_b_2.SetTextColor(color);
                btn_1_b_10.SetTextColor(color);
                btn_1_a_2.SetTextColor(color);
                btn_1_a_10.SetTextColor(color);

                // The orb mode is read as the row is built. Each click handler calls the Aspect
                // method and then rereads the property, so the text shows the value the Aspect
                // holds after the call rather than one worked out here.
                if (isOrbSecond)
                {
                    tvOrb.Text = aspect.Delta2.ToString();
                    btn_1_b_2.Click += (a, b) => { aspect.Decr1_Orbis2(); tvOrb.Text = aspect.Delta2.ToString(); };
                    btn_1_b_10.Click += (a, b) => { aspect.Decr01_Orbis2(); tvOrb.Text = aspect.Delta2.ToString(); };
                    btn_1_a_2.Click += (a, b) => { aspect.Incr1_Orbis2(); tvOrb.Text = aspect.Delta2.ToString(); };
                    btn_1_a_10.Click += (a, b) => { aspect.Incr01_Orbis2(); tvOrb.Text = aspect.Delta2.ToString(); };
                }
                else
                {
                    tvOrb.Text = aspect.Delta.ToString();
                    btn_1_b_2.Click += (a, b) => { aspect.Decr1_Orbis(); tvOrb.Text = aspect.Delta.ToString(); };
                    btn_1_b_10.Click += (a, b) => { aspect.Decr01_Orbis(); tvOrb.Text = aspect.Delta.ToString(); };
                    btn_1_a_2.Click += (a, b) => { aspect.Incr1_Orbis(); tvOrb.Text = aspect.Delta.ToString(); };
                    btn_1_a_10.Click += (a, b) => { aspect.Incr01_Orbis(); tvOrb.Text = aspect.Delta.ToString(); };
                }

                // Each group section follows the same pattern: mode color, that group's icons,
                // then a value and four buttons bound to the group's properties. The Sv, Ms, Np
                // and Fr families serve groups 1 to 4.
                if (ShowGroup1)
                {
                    var group1 = view.FindViewById<LinearLayout>(Resource.Id.llGroup1);
                    var tvOrbisShgDef = view.FindViewById<TextView>(Resource.Id.orbisShortDefault);
                    var tvOrbSv = view.FindViewById<TextView>(Resource.Id.orb_sv_val);
                    var btn_2_b_2 = view.FindViewById<Button>(Resource.Id.btn_2b2);
                    var btn_2_b_10 = view.FindViewById<Button>(Resource.Id.btn_02b1);
                    var btn_2_a_2 = view.FindViewById<Button>(Resource.Id.btn_2a2);
                    var btn_2_a_10 = view.FindViewById<Button>(Resource.Id.btn_02a1);

                    tvOrbisShgDef.SetTextColor(color);
                    tvOrbSv.SetTextColor(color);
                    btn_2_b_2.SetTextColor(color);
                    btn_2_b_10.SetTextColor(color);
                    btn_2_a_2.SetTextColor(color);
                    btn_2_a_10.SetTextColor(color);

                    // Enumerating PlanetGroup1 here decodes the icons and appends them to llGroup1
                    // in order.
                    SetImage(group1, PlanetGroup1);

                    if (isOrbSecond)
                    {
                        tvOrbSv.Text = aspect.DeltaSv2.ToString();
                        btn_2_b_2.Click += (a, b) => { aspect.Decr1_OrbisSv2(); tvOrbSv.Text = aspect.DeltaSv2.ToString(); };
                        btn_2_b_10.Click += (a, b) => { aspect.Decr01_OrbisSv2(); tvOrbSv.Text = aspect.DeltaSv2.ToString(); };
                        btn_2_a_2.Click += (a, b) => { aspect.Incr1_OrbisSv2(); tvOrbSv.Text = aspect.DeltaSv2.ToString(); };
                        btn_2_a_10.Click += (a, b) => { aspect.Incr01_OrbisSv2(); tvOrbSv.Text = aspect.DeltaSv2.ToString(); };
                    }
                    else
                    {
                        tvOrbSv.Text = aspect.DeltaSv.ToString();
                        btn_2_b_2.Click += (a, b) => { aspect.Decr1_OrbisSv(); tvOrbSv.Text = aspect.DeltaSv.ToString(); };
                        btn_2_b_10.Click += (a, b) => { aspect.Decr01_OrbisSv(); tvOrbSv.Text = aspect.DeltaSv.ToString(); };
                        btn_2_a_2.Click += (a, b) => { aspect.Incr1_OrbisSv(); tvOrbSv.Text = aspect.DeltaSv.ToString(); };
                        btn_2_a_10.Click += (a, b) => { aspect.Incr01_OrbisSv(); tvOrbSv.Text = aspect.DeltaSv.ToString(); };
                    }
                }
                else
                {
                    // A group with no planets hides the llGroup11 container, which removes this
                    // section from the row.
                    view.FindViewById<LinearLayout>(Resource.Id.llGroup11).Visibility = ViewStates.Gone;
                }

                // Group 2 edits the DeltaMs or DeltaMs2 values, depending on the mode.
                if (ShowGroup2)
                {
                    var group2 = view.FindViewById<LinearLayout>(Resource.Id.llGroup2);
                    var tvOrbisShgDef = view.FindViewById<TextView>(Resource.Id.orbisLongDefault);
                    var tvOrbMs = view.FindViewById<TextView>(Resource.Id.orb_ms_val);
                    var btn_3_b_2 = view.FindViewById<Button>(Resource.Id.btn_3b2);
                    var btn_3_b_10 = view.FindViewById<Button>(Resource.Id.btn_03b1);
                    var btn_3_a_2 = view.FindViewById<Button>(Resource.Id.btn_3a2);
                    var btn_3_a_10 = view.FindViewById<Button>(Resource.Id.btn_03a1);

                    tvOrbisShgDef.SetTextColor(color);
                    tvOrbMs.SetTextColor(color);
                    btn_3_b_2.SetTextColor(color);
                    btn_3_b_10.SetTextColor(color);
                    btn_3_a_2.SetTextColor(color);
                    btn_3_a_10.SetTextColor(color);

                    // Icons for planets with AspGroupNumber 2.
                    SetImage(group2, PlanetGroup2);

                    if (isOrbSecond)
                    {
                        tvOrbMs.Text = aspect.DeltaMs2.ToString();
                        btn_3_b_2.Click += (a, b) => { aspect.Decr1_OrbisMs2(); tvOrbMs.Text = aspect.DeltaMs2.ToString(); };
                        btn_3_b_10.Click += (a, b) => { aspect.Decr01_OrbisMs2(); tvOrbMs.Text = aspect.DeltaMs2.ToString(); };
                        btn_3_a_2.Click += (a, b) => { aspect.Incr1_OrbisMs2(); tvOrbMs.Text = aspect.DeltaMs2.ToString(); };
                        btn_3_a_10.Click += (a, b) => { aspect.Incr01_OrbisMs2(); tvOrbMs.Text = aspect.DeltaMs2.ToString(); };
                    }
                    else
                    {
                        tvOrbMs.Text = aspect.DeltaMs.ToString();
                        btn_3_b_2.Click += (a, b) => { aspect.Decr1_OrbisMs(); tvOrbMs.Text = aspect.DeltaMs.ToString(); };
                        btn_3_b_10.Click += (a, b) => { aspect.Decr01_OrbisMs(); tvOrbMs.Text = aspect.DeltaMs.ToString(); };
                        btn_3_a_2.Click += (a, b) => { aspect.Incr1_OrbisMs(); tvOrbMs.Text = aspect.DeltaMs.ToString(); };
                        btn_3_a_10.Click += (a, b) => { aspect.Incr01_OrbisMs(); tvOrbMs.Text = aspect.DeltaMs.ToString(); };
                    }
                }
                else
                {
                    view.FindViewById<LinearLayout>(Resource.Id.llGroup12).Visibility = ViewStates.Gone;
                }

                // Group 3 edits the DeltaNp or DeltaNp2 values, depending on the mode.
                if (ShowGroup3)
                {
                    var group3 = view.FindViewById<LinearLayout>(Resource.Id.llGroup3);
                    var tvOrbisShgDef = view.FindViewById<TextView>(Resource.Id.orbisNeptDefault);
                    var tvOrbNp = view.FindViewById<TextView>(Resource.Id.orb_np_val);
                    var btn_4_b_2 = view.FindViewById<Button>(Resource.Id.btn_4b2);
                    var btn_4_b_10 = view.FindViewById<Button>(Resource.Id.btn_04b1);
                    var btn_4_a_2 = view.FindViewById<Button>(Resource.Id.btn_4a2);
                    var btn_4_a_10 = view.FindViewById<Button>(Resource.Id.btn_04a1);

                    tvOrbisShgDef.SetTextColor(color);
                    tvOrbNp.SetTextColor(color);
                    btn_4_b_2.SetTextColor(color);
                    btn_4_b_10.SetTextColor(color);
                    btn_4_a_2.SetTextColor(color);
                    btn_4_a_10.SetTextColor(color);

                    SetImage(group3, PlanetGroup3);

                    if (isOrbSecond)
                    {
                        tvOrbNp.Text = aspect.DeltaNp2.ToString();
                        btn_4_b_2.Click += (a, b) => { aspect.Decr1_OrbisNp2(); tvOrbNp.Text = aspect.DeltaNp2.ToString(); };
                        btn_4_b_10.Click += (a, b) => { aspect.Decr01_OrbisNp2(); tvOrbNp.Text = aspect.DeltaNp2.ToString(); };
                        btn_4_a_2.Click += (a, b) => { aspect.Incr1_OrbisNp2(); tvOrbNp.Text = aspect.DeltaNp2.ToString(); };
                        btn_4_a_10.Click += (a, b) => { aspect.Incr01_OrbisNp2(); tvOrbNp.Text = aspect.DeltaNp2.ToString(); };
                    }
                    else
                    {
                        tvOrbNp.Text = aspect.DeltaNp.ToString();
                        btn_4_b_2.Click += (a, b) => { aspect.Decr1_OrbisNp(); tvOrbNp.Text = aspect.DeltaNp.ToString(); };
                        btn_4_b_10.Click += (a, b) => { aspect.Decr01_OrbisNp(); tvOrbNp.Text = aspect.DeltaNp.ToString(); };
                        btn_4_a_2.Click += (a, b) => { aspect.Incr1_OrbisNp(); tvOrbNp.Text = aspect.DeltaNp.ToString(); };
                        btn_4_a_10.Click += (a, b) => { aspect.Incr01_OrbisNp(); tvOrbNp.Text = aspect.DeltaNp.ToString(); };
                    }
                }
                else
                {
                    // Hides the llGroup13 container when no planet belongs to group 3.
                    view.FindViewById<LinearLayout>(Resource.Id.llGroup13).Visibility = ViewStates.Gone;
                }

                // Group 4 edits the DeltaFr or DeltaFr2 values, depending on the mode.
                if (ShowGroup4)
                {
                    var group4 = view.FindViewById<LinearLayout>(Resource.Id.llGroup4);
                    var tvOrbisShgDef = view.FindViewById<TextView>(Resource.Id.orbisRestDefault);
                    var tvOrbFr = view.FindViewById<TextView>(Resource.Id.orb_fr_val);
                    var btn_5_b_2 = view.FindViewById<Button>(Resource.Id.btn_5b2);
                    var btn_5_b_10 = view.FindViewById<Button>(Resource.Id.btn_05b1);
                    var btn_5_a_2 = view.FindViewById<Button>(Resource.Id.btn_5a2);
                    var btn_5_a_10 = view.FindViewById<Button>(Resource.Id.btn_05a1);

                    tvOrbisShgDef.SetTextColor(color);
                    tvOrbFr.SetTextColor(color);
                    btn_5_b_2.SetTextColor(color);
                    btn_5_b_10.SetTextColor(color);
                    btn_5_a_2.SetTextColor(color);
                    btn_5_a_10.SetTextColor(color);

                    SetImage(group4, PlanetGroup4);

                    if (isOrbSecond)
                    {
                        tvOrbFr.Text = aspect.DeltaFr2.ToString();
                        btn_5_b_2.Click += (a, b) => { aspect.Decr1_OrbisFr2(); tvOrbFr.Text = aspect.DeltaFr2.ToString(); };
                        btn_5_b_10.Click += (a, b) => { aspect.Decr01_OrbisFr2(); tvOrbFr.Text = aspect.DeltaFr2.ToString(); };
                        btn_5_a_2.Click += (a, b) => { aspect.Incr1_OrbisFr2(); tvOrbFr.Text = aspect.DeltaFr2.ToString(); };
                        btn_5_a_10.Click += (a, b) => { aspect.Incr01_OrbisFr2(); tvOrbFr.Text = aspect.DeltaFr2.ToString(); };
                    }
                    else
                    {
                        tvOrbFr.Text = aspect.DeltaFr.ToString();
                        btn_5_b_2.Click += (a, b) => { aspect.Decr1_OrbisFr(); tvOrbFr.Text = aspect.DeltaFr.ToString(); };
                        btn_5_b_10.Click += (a, b) => { aspect.Decr01_OrbisFr(); tvOrbFr.Text = aspect.DeltaFr.ToString(); };
                        btn_5_a_2.Click += (a, b) => { aspect.Incr1_OrbisFr(); tvOrbFr.Text = aspect.DeltaFr.ToString(); };
                        btn_5_a_10.Click += (a, b) => { aspect.Incr01_OrbisFr(); tvOrbFr.Text = aspect.DeltaFr.ToString(); };
                    }
                }
                else
                {
                    // Hides the llGroup14 container when no planet belongs to group 4.
                    view.FindViewById<LinearLayout>(Resource.Id.llGroup14).Visibility = ViewStates.Gone;
                }

                return view;
            }
            else
            {
                // Header row for position 0. It holds only the horary-mode checkbox, which is
                // bound to the shared StaticAstroData flag.
                View view = act.LayoutInflater.Inflate(Resource.Layout.grid_item_head_asp, null);
                var checkBoxHoraryMode = view.FindViewById<CheckBox>(Resource.Id.chbHoraryMode);
                // The checkbox is set from the current flag before the handler is attached, so
                // filling it in does not fire a write.
                checkBoxHoraryMode.Checked = StaticAstroData.HoraryMode;
                checkBoxHoraryMode.CheckedChange += CheckBoxHoraryMode_CheckedChange;
                return view;
            }
        }

        /// <summary>
        /// Writes the checkbox state straight into the shared StaticAstroData.HoraryMode flag. No
        /// other adapter state changes.
        /// </summary>
        private void CheckBoxHoraryMode_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            StaticAstroData.HoraryMode = e.IsChecked;
        }

        /// <summary>
        /// Adds one new ImageView per bitmap, in enumeration order, and an empty sequence adds
        /// nothing. It is called only on a freshly inflated row, so the icons are not duplicated.
        /// </summary>
        private void SetImage(LinearLayout ll, IEnumerable<Bitmap> bitmaps)
        {
            foreach (var bitmap in bitmaps)
            {
                var iV = new ImageView(act) { };
                iV.SetImageBitmap(bitmap);
                ll.AddView(iV);
            }
        }
    }
}
