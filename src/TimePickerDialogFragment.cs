/*
 * Dialog fragment that lets the user pick hours, minutes and seconds and passes the result as a
 * TimeSpan to an ISetTime receiver. The static constructor builds the "00" to "59" labels and
 * decides between 12-hour and 24-hour display from the short time format. In 12-hour mode,
 * OnCreateDialog adds an AM/PM picker, and scrolling the hour across the 11–12 boundary flips it.
 * DoSave converts the pickers back to a 24-hour TimeSpan. Created through the parameterless
 * constructor, the fragment has no activity and dismisses itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro
{
    public class TimePickerDialogFragment : DialogFragment
    {
        #region" Поля "

        private NumberPicker npHour;
        private NumberPicker npMinute;
        private NumberPicker npSecond;
        private NumberPicker npDayPart;
        /// <summary>
        /// One set of 60 labels serves both the minute and second pickers.
        /// </summary>
        private static List<String> minuteList;
        private static String nulNul;
        private static String[] minutes;
        private static String[] dayParts;
        private static String[] array12hours;
        private static Boolean is24h;

        private Activity act;
        private ISetTime inst;
        private TimeSpan time;

        #endregion
        #region" Конструкторы "

        public TimePickerDialogFragment() { }
        /// <summary>
        /// Only the time of day of dt is kept; the date part is dropped.
        /// </summary>
        public TimePickerDialogFragment(Activity activity, DateTime dt, ISetTime instance)
        {
            act = activity;
            time = dt.TimeOfDay;
            inst = instance;
        }

        static TimePickerDialogFragment()
        {
            minuteList = new List<String>();
            nulNul = "00"; for (Int32 i = 0; i < 60; i++) { minuteList.Add(i.ToString(nulNul)); }
            minutes = minuteList.ToArray();
            
            // Checks whether the short time string has a space: "14:05" splits into one part, so
            // the mode is 24-hour, while "2:05 PM" splits into two. This runs once per process, so
            // later culture changes are not picked up.
            is24h = StaticAstroData.CurrentDateTime.ToShortTimeString().Split(' ').Length == 1;
            if (!is24h)
            {
                dayParts = new String[]{CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator,
                                      CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator };
                // Index 0 shows "12", so hour picker value 0 reads as 12 and values 1 to 11 read
                // as themselves.
                array12hours = new String[] { "12", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11" };
            }
        }

        #endregion
        #region" Методы "

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
            // Without an activity, the fragment dismisses itself and returns a dialog with no
            // content.
            if (act == null) { Dismiss(); }
            else
            {
                LinearLayout root = new LinearLayout(Activity);
                root.FocusableInTouchMode = true;

                LinearLayout.LayoutParams lp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                root.LayoutParameters = lp;
                root.SetGravity(GravityFlags.CenterHorizontal);
                root.Orientation = Orientation.Horizontal;

                npHour = new NumberPicker(Activity);
                npMinute = new NumberPicker(Activity);
                // Picker values 0 to 59 line up with the 60 labels, which SetDisplayedValues needs
                // to cover the whole range.
                npMinute.MinValue = 0; npMinute.MaxValue = 59; npMinute.Value = time.Minutes;
                npMinute.SetDisplayedValues(minutes);

                npSecond = new NumberPicker(Activity);
                npSecond.MinValue = 0; npSecond.MaxValue = 59; npSecond.Value = time.Seconds;
                npSecond.SetDisplayedValues(minutes);

                root.AddView(npHour);
                root.AddView(GetTextView(":"));
                root.AddView(npMinute);
                root.AddView(GetTextView(":"));
                root.AddView(npSecond);

                if (is24h)
                {
                    npHour.MinValue = 0; npHour.MaxValue = 23; npHour.Value = time.Hours;
                }
                else
                {
                    npHour.MinValue = 0; npHour.MaxValue = 11;
                    Int32 hours = time.Hours;
                    // Splits the 24-hour value. For example, 13 becomes picker 1 with PM, 0
                    // becomes picker 0 shown as "12" AM, and 12 becomes picker 0 shown as "12" PM.
                    Int32 dayIndex = hours < 12 ? 0 : 1;
                    if (hours >= 12) { hours -= 12; }
                    npHour.Value = hours;
                    npHour.SetDisplayedValues(array12hours);

                    npDayPart = new NumberPicker(Activity);
                    npDayPart.MinValue = 0; npDayPart.MaxValue = 1; npDayPart.Value = dayIndex;
                    npDayPart.SetDisplayedValues(dayParts);

                    root.AddView(GetTextView(" "));
                    root.AddView(npDayPart);

                    npHour.ValueChanged += new System.EventHandler<NumberPicker.ValueChangeEventArgs>
                    ((sender, e) =>
                    {
                        // Moving between value 11 (shown "11") and value 0 (shown "12") in either
                        // direction flips AM/PM. For example, 11 AM moved forward becomes 12 PM:
                        // value 0 converts to false, is negated to true and is stored as 1.
                        if ((e.NewVal == 0 && e.OldVal == 11) || (e.NewVal == 11 && e.OldVal == 0))
                        {
                            Boolean newVal = !Convert.ToBoolean(npDayPart.Value);
                            npDayPart.Value = Convert.ToInt32(newVal);
                        }
                    });
                }

                builder.SetView(root).SetTitle(Resource.String.dialogTimeTitle)
                    .SetPositiveButton(Resource.String.buttonYesText, DoSave).SetNegativeButton(Resource.String.buttonNoText, DoCancel);
            }
            return builder.Create();
        }

        private void DoSave(Object sender, DialogClickEventArgs e)
        {
            Int32 hours = npHour.Value;
            // PM adds 12 to the picker value; for example, picker 0 with PM gives 12 (noon), and
            // picker 11 with PM gives 23.
            if (!is24h && npDayPart.Value > 0) { hours = npHour.Value + 12; }
            time = new TimeSpan(hours, npMinute.Value, npSecond.Value);
            // The receiver gets the time as hours 0 to 23 with minutes and seconds.
            inst.SetTime(time);
        }

        /// <summary>
        /// Cancel passes nothing back, so the receiver keeps its previous time.
        /// </summary>
        private void DoCancel(Object sender, DialogClickEventArgs e) { }

        /// <summary>
        /// Separators fill the row height and are centered vertically so they line up with the
        /// middle row of the pickers.
        /// </summary>
        private TextView GetTextView(String text)
        {
            TextView view = new TextView(Activity);
            view.SetTextAppearance(Activity, Android.Resource.Style.TextAppearanceLarge);
            view.Text = text;
            view.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent,
                                                                  ViewGroup.LayoutParams.MatchParent);
            view.Gravity = GravityFlags.CenterVertical;
            return view;
        }
        #endregion
    }
}
