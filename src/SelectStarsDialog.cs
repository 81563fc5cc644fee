/*
 * Shows a multi-choice dialog of fixed stars sorted by name, with the stars already in the
 * fragment's SelectedStars checked. Cancel just closes it. OK rebuilds SelectedStars from the
 * checked rows and builds a display title from the names. It saves the star ids as
 * "SelectedStars", replaces the spinner's adapter with the title and flags dependent fragments to
 * reload. List positions map to the static stars list, which is built once, sorted by name, the
 * first time the dialog type is used.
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

namespace AstrologicalChartsPro
{
    public class SelectStarsDialog : DialogFragment
    {
        Spinner spinner;
        ListView    lv;
        StarOrbMagnFragment starSetting;
        StarFragment starAspects;
        StarFragment starList;

        static List<StarsNames> stars;
        static List<String> titles;
        public static List<StarsNames> Stars { get { return stars; } }

        static SelectStarsDialog()
        {
            // The titles list is built from this same sorted list, so row i always shows stars[i].
            stars = StaticAstroData.Fsdc.ListStars.OrderBy(s => s.Name).ToList();
            titles = stars.Select(s => s.Name).ToList();
        }

        static string zs = ", ";
        static char zap = ',';

        public SelectStarsDialog(StarOrbMagnFragment setf, Spinner sp,StarFragment stf, StarFragment aspf )
        {
            starSetting = setf;
            spinner = sp;
            starList = stf;
            starAspects = aspf;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(Activity);

            lv = new ListView(Activity);
            lv.ChoiceMode = ChoiceMode.Multiple;
            lv.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleListItemMultipleChoice, titles);
            // Rows are pre-checked by object membership in SelectedStars.
            for (int i = 0; i < stars.Count; i++)
                if (starSetting.SelectedStars.Contains(stars[i]))
                    lv.SetItemChecked(i, true);
            
            builder.SetView(lv)
                .SetTitle(Resource.String.selectStars)
                .SetNegativeButton(Resource.String.ButtonCancel, this.DoCancel)
                .SetPositiveButton(Resource.String.ButtonOk, this.DoSave);

            return builder.Create();
        }

        void DoCancel(object sender, DialogClickEventArgs e)
        {
            Dismiss();
            Dispose();
        }

        void DoSave(object sender, DialogClickEventArgs e)
        {
            // The saved string starts with a comma and follows every id with one. Ids 5 and 12
            // give ",5,12,"; an empty choice saves ",".
            String systemName = zap.ToString();
            String text = string.Empty;

            var checkedItems = lv.CheckedItemPositions;

            starSetting.SelectedStars.Clear();

            // The checked-position array can hold rows that were unchecked, so each entry's value
            // is tested, not just its presence.
            for (int i = 0; i < checkedItems.Size(); i++)
            {
                if (checkedItems.ValueAt(i))
                {
                    var s = stars[checkedItems.KeyAt(i)];
                    starSetting.SelectedStars.Add(s);
                    systemName += (s.IdStar) + zap.ToString();
                    text += s.Name + zs;
                }
            }

            // Names are joined as "A, B, ". Trimming the space and then the comma gives "A, B";
            // with no stars the title is empty.
            starSetting.Title = text.TrimEnd().TrimEnd(zap);
            SettingsDataContext.SetString("SelectedStars", systemName);

            spinner.Adapter = new OneStringAdapter(Activity, starSetting.Title);

            // The aspects fragment is flagged whenever it exists. The list fragment is flagged
            // only when Velichina is 5.
            if(starAspects != null)
                starAspects.DataChanged = true;

            if (starList != null)
                if (starSetting.Velichina == 5)
                    starList.DataChanged = true;

            Dismiss();
            Dispose();
        }
    }
}
