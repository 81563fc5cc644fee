/*
 * Shows a dialog with two number pickers for the start and end of a range. The pickers display
 * caller-given label arrays and start from the indices held in an IndexFromTo. OK writes both
 * picked indices back into that object and replaces the spinner's adapter with a single "start -
 * end" entry. Cancel changes nothing. WasShown is set in Show and cleared on cancel or dismiss, so
 * a caller can avoid opening the dialog twice. When no spinner was given, as with the
 * parameterless constructor, the dialog dismisses itself at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using Android.Views;

namespace AstrologicalChartsPro
{
    public class SelectYearsRangeDialog : DialogFragment
    {
        NumberPicker np1;
        NumberPicker np2;
        IndexFromTo instance;
        Spinner spinner;
        string[] from;
        string[] to;

        public bool WasShown { get; private set; }

        public SelectYearsRangeDialog() { }
        /// <summary>
        /// The label lists are copied into arrays, so a picker value is an index into them.
        /// </summary>
        public SelectYearsRangeDialog(List<String> listFrom, List<String> listTo, IndexFromTo inst, Spinner sp)
        {
            from = listFrom.ToArray();
            to = listTo.ToArray();

            instance = inst;
            spinner = sp;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(Activity);

            // Without a spinner the fields needed below are unset, so the dialog is dismissed and
            // an empty dialog is returned.
            if (spinner == null)
            { 
                this.Dismiss();
            }
            else
            {
                LinearLayout LL = new LinearLayout(Activity);
                LL.FocusableInTouchMode = true;
                var param = new LinearLayout.LayoutParams(
                    ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                LL.LayoutParameters = param;
                LL.SetGravity(GravityFlags.CenterHorizontal);
                LL.Orientation = Orientation.Horizontal;

                np1 = new NumberPicker(Activity);
                np1.MinValue = 0;
                // Picker values run from 0 to the last label index, so np1.Value indexes from
                // directly.
                np1.MaxValue = from.Length - 1;
                np1.Value = instance.IndexFrom;
                np1.SetDisplayedValues(from);
                
                np2 = new NumberPicker(Activity);
                np2.MinValue = 0;
                np2.MaxValue = to.Length - 1;
                np2.Value = instance.IndexTo;
                np2.SetDisplayedValues(to);

                TextView tv = new TextView(Activity);
                tv.SetTextAppearance(Activity, Android.Resource.Style.TextAppearanceLarge);
                tv.Text = " — ";
                tv.LayoutParameters = new LinearLayout.LayoutParams(
                    ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.FillParent);
                tv.Gravity = GravityFlags.CenterVertical;

                LL.AddView(np1);
                LL.AddView(tv);
                LL.AddView(np2);

                // Only OK changes state: both indices are stored before the spinner text is
                // rebuilt from them.
                builder.SetView(LL)
                    .SetTitle(Resource.String.SelectYearRange)
                    .SetPositiveButton(Resource.String.ButtonOk, (o,e) => 
                        { 
                            instance.IndexFrom = np1.Value; 
                            instance.IndexTo = np2.Value;
                            // For labels "A" and "B" the spinner shows one item, "A - B".
                            spinner.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleSpinnerItem, new List<string>() { from[np1.Value] + " - " + to[np2.Value] });
                        })
                    .SetNegativeButton(Resource.String.ButtonCancel, this.DoCancel);
            }

            return builder.Create();
        }

        /// <summary>
        /// Cancel has no work of its own; the button closes the dialog and OnDismiss resets
        /// WasShown.
        /// </summary>
        void DoCancel(object sender, DialogClickEventArgs e)
        {
        }

        public override void Show(FragmentManager manager, String tag)
        {
            // The flag is set before the base call.
            this.WasShown = true;
            base.Show(manager, tag);
        }

        public override void OnCancel(IDialogInterface dialog)
        {
            base.OnCancel(dialog);
            this.WasShown = false;
        }

        /// <summary>
        /// Button presses and other ways of closing all pass through here, so WasShown returns to
        /// false however the dialog closes.
        /// </summary>
        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);
            this.WasShown = false;
        }
    }
}
