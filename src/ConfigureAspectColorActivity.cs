/*
 * Shows a settings screen where the background colour, the zodiac line style and each aspect's
 * colour are chosen with radio buttons. The activity only places a ListView, and its adapter
 * builds every row. Row 0 edits the Background setting, row 1 the ZodLines setting, and each later
 * row one aspect's IdColor. Each row's buttons are first set from the stored value and then given
 * handlers that write the new choice back, to the settings store, to StaticAstroData or to the
 * aspect object.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using Android.Views;

namespace AstrologicalChartsPro
{
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class AspectColorActivity : ThemeTextActivity
    {
        ListView listAspects;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            listAspects = new ListView(this);
            SetContentView(listAspects);
            listAspects.Adapter = new AspectColorAdapter(this);
        }
    }

    public class AspectColorAdapter : BaseAdapter<Aspect>
    {
        Activity act;
        List<Aspect> aspects = new List<Aspect>();
        int idColor;

        public AspectColorAdapter(Activity context)
        {
            act = context;
            // The first two entries only reserve positions 0 and 1 for the background and
            // line-style rows. Position p from 2 upward shows Aspect.ListAspect[p - 2], and Count
            // is ListAspect.Count + 2.
            aspects.Add(Aspect.ListAspect[0]);
            aspects.Add(Aspect.ListAspect[1]);
            aspects.AddRange(Aspect.ListAspect);
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Aspect this[int position]
        {
            get { return aspects[position]; }
        }

        public override int Count
        {
            get { return aspects.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Position 1 is the line-style row, and its aspect entry is never read. A new view is
            // inflated on every call and convertView is not reused, so each call wires handlers
            // onto a fresh set of buttons.
            if (position == 1)
            {
                View viewT;
                viewT = act.LayoutInflater.Inflate(Resource.Layout.aspect_zodline, null);
                RadioButton rbS = viewT.FindViewById<RadioButton>(Resource.Id.rbSolid);
                RadioButton rbD = viewT.FindViewById<RadioButton>(Resource.Id.rbDot);
                RadioButton rbDD = viewT.FindViewById<RadioButton>(Resource.Id.rbDashDot);

                // Stored values 0, 1 and 2 check rbS, rbD and rbDD respectively; any other value
                // leaves none of them checked.
                int type = (int)SettingsDataContext.Sdc["ZodLines"];

                switch (type)
                {
                    case 0: rbS.Checked = true; break;
                    case 1: rbD.Checked = true; break;
                    case 2: rbDD.Checked = true; break;
                }

                // Handlers are attached only after the initial check, so restoring the stored
                // value does not fire them. Each one writes only when its own button becomes
                // checked and ignores the uncheck event of the previous button.
                rbS.CheckedChange += (sender, e) => { if (e.IsChecked) SettingsDataContext.SetInt("ZodLines", 0); };
                rbD.CheckedChange += (sender, e) => { if (e.IsChecked) SettingsDataContext.SetInt("ZodLines", 1); };
                rbDD.CheckedChange += (sender, e) => { if (e.IsChecked) SettingsDataContext.SetInt("ZodLines", 2); };

                return viewT;
            }
            // Position 0 uses the background layout and every other position uses the aspect
            // layout; the eight rbColor buttons are looked up in either one.
            View view = position > 0 ? act.LayoutInflater.Inflate(Resource.Layout.aspect_color, null) : act.LayoutInflater.Inflate(Resource.Layout.background_color, null);
            RadioButton rbColor0 = view.FindViewById<RadioButton>(Resource.Id.rbColor0);
            RadioButton rbColor1 = view.FindViewById<RadioButton>(Resource.Id.rbColor1);
            RadioButton rbColor2 = view.FindViewById<RadioButton>(Resource.Id.rbColor2);
            RadioButton rbColor3 = view.FindViewById<RadioButton>(Resource.Id.rbColor3);
            RadioButton rbColor4 = view.FindViewById<RadioButton>(Resource.Id.rbColor4);
            RadioButton rbColor5 = view.FindViewById<RadioButton>(Resource.Id.rbColor5);
            RadioButton rbColor6 = view.FindViewById<RadioButton>(Resource.Id.rbColor6);
            RadioButton rbColor7 = view.FindViewById<RadioButton>(Resource.Id.rbColor7);
            if (position > 0)
            {
                // Button i is checked when IdColor equals i, and its handler sets IdColor to i, so
                // a button's index is the matching ColorAspect Id. The choice is written straight
                // to the Aspect taken from the list.
                Aspect aspect = aspects[position];
                TextView tvAngle = view.FindViewById<TextView>(Resource.Id.tbAngle);
                tvAngle.Text = aspect.NameAngle;
                if (aspect.IdColor == 0) rbColor0.Checked = true;
                rbColor0.CheckedChange += (sender, e) => { if (e.IsChecked) aspect.IdColor = 0; };
                if (aspect.IdColor == 1) rbColor1.Checked = true;
                rbColor1.CheckedChange += (sender, e) => { if (e.IsChecked) aspect.IdColor = 1; };
                if (aspect.IdColor == 2) rbColor2.Checked = true;
                rbColor2.CheckedChange += (sender, e) => { if (e.IsChecked) aspect.IdColor = 2; };
                if (aspect.IdColor == 3) rbColor3.Checked = true;
                rbColor3.CheckedChange += (sender, e) => { if (e.IsChecked) aspect.IdColor = 3; };
                if (aspect.IdColor == 4) rbColor4.Checked = true;
                rbColor4.CheckedChange += (sender, e) => { if (e.IsChecked) aspect.IdColor = 4; };
                if (aspect.IdColor == 5) rbColor5.Checked = true;
                rbColor5.CheckedChange += (sender, e) => { if (e.IsChecked) aspect.IdColor = 5; };
                if (aspect.IdColor == 6) rbColor6.Checked = true;
                rbColor6.CheckedChange += (sender, e) => { if (e.IsChecked) aspect.IdColor = 6; };
                if (aspect.IdColor == 7) rbColor7.Checked = true;
                rbColor7.CheckedChange += (sender, e) => { if (e.IsChecked) { aspect.IdColor = 7; } };
            }
            else
            {
                // Background packs two choices into one int: 0 to 7 is a light-mode colour index,
                // and 8 to 15 is the same index plus 8 for dark mode. For example, 10 means dark
                // mode with colour 2, LightYellow. The idColor field is shared by all the closures
                // below, so the mode and colour handlers see each other's latest value.
                idColor = (int)SettingsDataContext.Sdc["Background"];
                RadioButton rbLight = view.FindViewById<RadioButton>(Resource.Id.rbLight);
                RadioButton rbDark = view.FindViewById<RadioButton>(Resource.Id.rbDark);
                if (idColor > 7) rbDark.Checked = true;
                else rbLight.Checked = true;
                // Switching to light subtracts 8 only when the value is in the dark range, so a
                // repeated event cannot push it below 0. Switching to dark adds 8 only when the
                // value is below 8, and it saves the setting even if the mode was already dark.
                rbLight.CheckedChange += (sender, e) => { if (e.IsChecked && idColor > 7) { idColor -= 8; SettingsDataContext.SetInt("Background", idColor); StaticAstroData.IsDarkMode = false; ; } };
                rbDark.CheckedChange += (sender, e) => { if (e.IsChecked) { if (idColor < 8) idColor += 8; SettingsDataContext.SetInt("Background", idColor); StaticAstroData.IsDarkMode = true; } };

                // iColor strips the dark offset to decide which colour button to check; for
                // example, 13 gives 5, Thistle.
                int iColor = idColor;
                if (idColor > 7) iColor -= 8;
                
                rbColor0.SetBackgroundColor(Color.White);
                if (iColor == 0) rbColor0.Checked = true;
                // Each colour handler rebuilds the stored value from its own index, adding 8 when
                // rbDark is checked, and updates idColor to match. It also sets
                // StaticAstroData.Background to the button's colour; IsDarkMode is changed only by
                // the mode handlers.
                rbColor0.CheckedChange += (sender, e) => { if (e.IsChecked) { int iDark = rbDark.Checked ? 8 : 0; idColor = iDark; SettingsDataContext.SetInt("Background", iDark); StaticAstroData.Background = Color.White; ; } };
                rbColor1.SetBackgroundColor(Color.Beige);
                if (iColor == 1) rbColor1.Checked = true;
                rbColor1.CheckedChange += (sender, e) => { if (e.IsChecked) { int iDark = rbDark.Checked ? 9 : 1; idColor = iDark; SettingsDataContext.SetInt("Background", iDark); StaticAstroData.Background = Color.Beige; ; } };
                rbColor2.SetBackgroundColor(Color.LightYellow);
                if (iColor == 2) rbColor2.Checked = true;
                rbColor2.CheckedChange += (sender, e) => { if (e.IsChecked) { int iDark = rbDark.Checked ? 10 : 2; idColor = iDark; SettingsDataContext.SetInt("Background", iDark); StaticAstroData.Background = Color.LightYellow; ; } };
                rbColor3.SetBackgroundColor(Color.Bisque);
                if (iColor == 3) rbColor3.Checked = true;
                rbColor3.CheckedChange += (sender, e) => { if (e.IsChecked) { int iDark = rbDark.Checked ? 11 : 3; idColor = iDark; SettingsDataContext.SetInt("Background", iDark); StaticAstroData.Background = Color.Bisque; ; } };
                rbColor4.SetBackgroundColor(Color.PaleGoldenrod);
                if (iColor == 4) rbColor4.Checked = true;
                rbColor4.CheckedChange += (sender, e) => { if (e.IsChecked) { int iDark = rbDark.Checked ? 12 : 4; idColor = iDark; SettingsDataContext.SetInt("Background", iDark); StaticAstroData.Background = Color.PaleGoldenrod; ; } };
                rbColor5.SetBackgroundColor(Color.Thistle);
                if (iColor == 5) rbColor5.Checked = true;
                rbColor5.CheckedChange += (sender, e) => { if (e.IsChecked) { int iDark = rbDark.Checked ? 13 : 5; idColor = iDark; SettingsDataContext.SetInt("Background", iDark); StaticAstroData.Background = Color.Thistle; ; } };
                rbColor6.SetBackgroundColor(Color.LightCyan);
                if (iColor == 6) rbColor6.Checked = true;
                rbColor6.CheckedChange += (sender, e) => { if (e.IsChecked) { int iDark = rbDark.Checked ? 14 : 6; idColor = iDark; SettingsDataContext.SetInt("Background", iDark); StaticAstroData.Background = Color.LightCyan; ; } };
                rbColor7.SetBackgroundColor(Color.LightBlue);
                if (iColor == 7) rbColor7.Checked = true;
                rbColor7.CheckedChange += (sender, e) => { if (e.IsChecked) { int iDark = rbDark.Checked ? 15 : 7; idColor = iDark; SettingsDataContext.SetInt("Background", iDark); StaticAstroData.Background = Color.LightBlue; ; } };
            }
            return view;
        }
    }
}
