/*
 * Lets the user pick a date and time for a reminder tied to a DateTitle item, then schedules a
 * broadcast alarm that AlarmReceiver turns into a notification. OnCreateDialog builds the views
 * and wires the arrow buttons and the time picker to the shared fields datePart and dateChanged.
 * DoSave later reads those fields to work out the firing time in UTC and hands it to AlarmManager.
 * The extras keys "message" and "title" must match on both sides.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using Java.Lang;

namespace AstrologicalChartsPro
{
    public class SetNotificationDialog : DialogFragment
    {
        DateTitle dt;
        /// <summary>
        /// Decided once per process from whether the short time text contains a space: "14:30"
        /// splits into one part and gives 24-hour mode, while "2:30 PM" splits into two and gives
        /// 12-hour mode.
        /// </summary>
        static bool is24h = StaticAstroData.CurrentDateTime.ToShortTimeString().Split(' ').Length == 1;
        EditText et;
        TimePicker tp;
        bool dateChanged;
        DateTime datePart;
        DateTime dtLocal;
        DateTime dtGmt;
        DateTime dtNow;
        /// <summary>
        /// With this constructor dt stays null, so OnCreateDialog dismisses the fragment and
        /// returns a dialog with no content.
        /// </summary>
        public SetNotificationDialog() { }
        public SetNotificationDialog(DateTitle item, DateTime now)
        {
            dt = item;
            // Kept as a date only, so the back arrow can stop at today's date rather than at the
            // current time of day.
            dtNow = now.Date;
            datePart = dt.DateCicleLocal.Date;
        }
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            Dialog dialog;
            AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
            if (dt != null)
            {
                var ll = new LinearLayout(Activity);
                ll.Orientation = Orientation.Vertical;
                LinearLayout llDate = new LinearLayout(Activity);
                LinearLayout.LayoutParams llParams = new LinearLayout.LayoutParams(-2, -2);
                llParams.Gravity = GravityFlags.CenterHorizontal;
                llDate.LayoutParameters = llParams;
                llDate.Orientation = Orientation.Horizontal;
                ImageButton ibLeft = new ImageButton(Activity);
                if (StaticAstroData.IsDarkMode)
                {
                    ibLeft.SetImageResource(Resource.Drawable.left_arrow_dark);
                }
                else
                {
                    ibLeft.SetImageResource(Resource.Drawable.left_arrow);
                }
                ImageButton ibRight = new ImageButton(Activity);
                if (StaticAstroData.IsDarkMode)
                {
                    ibRight.SetImageResource(Resource.Drawable.right_arrow_dark);
                }
                else
                {
                    ibRight.SetImageResource(Resource.Drawable.right_arrow);
                }
                TextView tvDate = new TextView(Activity);
                tvDate.Text = dt.DateCicleLocal.ToShortDateString();
                tvDate.SetTextSize(Android.Util.ComplexUnitType.Dip, 32);
                tvDate.SetPadding(12, 4, 12, 0);
                StaticAstroData.SetTextColor(tvDate);
                llDate.AddView(ibLeft);
                llDate.AddView(tvDate);
                llDate.AddView(ibRight);
                ll.AddView(llDate);

                LinearLayout linTime = new LinearLayout(Activity);
                linTime.FocusableInTouchMode = true;
                linTime.Orientation = Orientation.Vertical;
                et = new EditText(Activity);
                et.Text = dt.Title;
                tp = new TimePicker(Activity);
                tp.SetIs24HourView((Java.Lang.Boolean)is24h);
                tp.CurrentHour = (Java.Lang.Integer)dt.DateCicleLocal.Hour;
                tp.CurrentMinute = (Java.Lang.Integer)dt.DateCicleLocal.Minute;
                linTime.AddView(et);
                linTime.AddView(tp);

                ibLeft.Click += (a, b) =>
                {
                    // The back arrow refuses to move before dtNow, while the forward arrow has no
                    // limit.
                    DateTime now = datePart.AddDays(-1);
                    if (now >= dtNow)
                    {
                        dateChanged = true;
                        datePart = now;
                        tvDate.Text = datePart.ToShortDateString();
                    }
                };

                ibRight.Click += (a, b) =>
                {
                    dateChanged = true;
                    datePart = datePart.AddDays(1);
                    tvDate.Text = datePart.ToShortDateString();
                };

                // Any change of date or time sets dateChanged, so DoSave recomputes the times
                // instead of reusing the item's stored ones.
                tp.TimeChanged += (a, b) => { dateChanged = true; };
                builder.SetCustomTitle(ll)
                    .SetView(linTime)
                    .SetPositiveButton(Resource.String.add_notification, DoSave)
                    .SetNegativeButton(Resource.String.cancel, DoCancel);
            }
            else
            {
                this.Dismiss();
            }
            dialog = builder.Create();
            return dialog;
        }

        #region Private methods

        void DoSave(object sender, DialogClickEventArgs e)
        {
            Intent intent1 = new Intent(Application.Context, typeof(AlarmReceiver));
            if (dateChanged)
            {
                // datePart is midnight of the chosen day, so adding the picker's hour and minute
                // gives the local time. GmtValue is then subtracted as hours: 18:30 local with a
                // GmtValue of 3 becomes 15:30, the value compared with UtcNow.
                dtLocal = datePart.AddHours((int)tp.CurrentHour).AddMinutes((int)tp.CurrentMinute);
                dtGmt = dtLocal.AddHours(-dt.GmtValue);
                intent1.PutExtra("message", StaticAstroData.ToStringOptimal(dtLocal));
            }
            else
            {
                // Unedited items keep their stored local and GMT times, and the message uses the
                // plain ToString form rather than ToStringOptimal.
                dtLocal = dt.DateCicleLocal;
                dtGmt = dt.DateCicle;
                intent1.PutExtra("message", dtLocal.ToString());
            }
            if (string.IsNullOrEmpty(et.Text))
            {
                intent1.PutExtra("title", dt.Title);
            } else
            {
                intent1.PutExtra("title", et.Text);
            }
            // Request code 0 with UpdateCurrent yields the same PendingIntent on every save, only
            // replacing its extras. AlarmManager.Set for an already scheduled PendingIntent
            // replaces the earlier alarm, so only the latest reminder stays scheduled.
            PendingIntent pendingIntent = PendingIntent.GetBroadcast(Application.Context, 0, intent1, PendingIntentFlags.UpdateCurrent);
            AlarmManager alarmManager = (AlarmManager)Application.Context.GetSystemService(Context.AlarmService);
            DateTime now = DateTime.UtcNow;
            // A time that is not after the current UTC time schedules nothing. Otherwise the delay
            // is added to the elapsed-realtime clock, so changing the wall clock after saving does
            // not shift the alarm.
            if (now < dtGmt)
            {
                alarmManager.Set(AlarmType.ElapsedRealtime, SystemClock.ElapsedRealtime() + (long)(dtGmt - now).TotalMilliseconds, pendingIntent);
            }
        }

        void DoCancel(object sender, DialogClickEventArgs e)
        {

        }

        #endregion
    }

    // A broadcast receiver that receives a message and displays it
    // as a notification.
    [BroadcastReceiver(Enabled = true)]
    public class AlarmReceiver : BroadcastReceiver
    {
        /// <summary>
        /// Used as the notification id, so each notification in this process gets a new id and does
        /// not replace the previous one. The count starts again from 0 when the process restarts.
        /// </summary>
        static int n = 0; 

        // Called when the BroadcastReceiver gets an Intent it's registered to receive.
        public override void OnReceive(Context context, Intent intent)
        {
            string message = intent.GetStringExtra("message");
            string title = intent.GetStringExtra("title");
            n++;

            Notification.Builder builder = new Notification.Builder(context)
                .SetAutoCancel(true)
                .SetContentTitle(title)
                .SetContentText(message)
                .SetDefaults(NotificationDefaults.Sound)
                .SetSmallIcon(Resource.Drawable.ic_launcher);
            NotificationManager manager = NotificationManager.FromContext(context);
            manager.Notify(n, builder.Notification);
        }
    }
}
