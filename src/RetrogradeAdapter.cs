/*
 * Lets the user pick a body and a date range, then lists the dates that GetDirectRetrograde
 * returns for it. Two buttons open date pickers that share this activity as their listener. The dn
 * field records which button opened the picker, so OnDateSet knows which date to change.
 * StringAdapter shows each returned string in one row.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;
using System.Runtime;

namespace AstrologicalChartsPro
{
    [Activity]
    public class RetrogradeActivity : ThemeActivity, DatePickerDialog.IOnDateSetListener
    {
        private Button btnDate1;
        private Button btnDate2;
        private Button btnCalc;
        private DateTime dt1;
        private DateTime dt2;
        /// <summary>
        /// Skip after Take keeps entries 3 to 17 of ListSkyInst, 15 in all. The spinner lists them
        /// in the same order, so its position indexes this list directly.
        /// </summary>
        List<SkyInstance> planets = SkyInstance.ListSkyInst.Take(18).Skip(3).ToList();
        private Spinner spPlanets;
        private ListView lvDates;
        /// <summary>
        /// 1 while the start date is being picked, 2 for the end date.
        /// </summary>
        int dn = 1;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.retrograded);
            btnDate1 = FindViewById<Button>(Resource.Id.button1);
            btnDate2 = FindViewById<Button>(Resource.Id.button2);
            btnCalc = FindViewById<Button>(Resource.Id.button4);
            spPlanets = FindViewById<Spinner>(Resource.Id.spinner1);
            lvDates = FindViewById<ListView>(Resource.Id.listView1);
            // The default range runs from one year before to one year after the current chart
            // date, with the time of day dropped.
            dt1 = StaticAstroData.CurrentDateTime.Date.AddYears(-1);
            dt2 = StaticAstroData.CurrentDateTime.Date.AddYears(1);
            btnDate1.Text = dt1.ToShortDateString();
            btnDate2.Text = dt2.ToShortDateString();
            btnDate1.Click += (a, b) => {
                dn = 1;
                DatePickerDialogFragment dialog = new DatePickerDialogFragment(this, dt1, this);
                dialog.Show(FragmentManager, "dialog_fragment");
            };
            btnDate2.Click += (a, b) => {
                dn = 2;
                DatePickerDialogFragment dialog = new DatePickerDialogFragment(this, dt2, this);
                dialog.Show(FragmentManager, "dialog_fragment");
            };
            spPlanets.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, planets.Select(p => p.SkyInstanceName).ToList());
            btnCalc.Click += BtnCalcClick;
        }

        void BtnCalcClick(object sender, EventArgs e)
        {
            var plan = planets[spPlanets.SelectedItemPosition];
            // The dates are passed as the user set them, and the result replaces the previous list
            // through a new adapter.
            var list = StaticAstroData.Adc.GetDirectRetrograde(plan.PlanetEnum, dt1, dt2);
            lvDates.Adapter = new StringAdapter(this, list);
        }

        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            if (dn == 1)
            {
                // Android months count from 0, so 1 is added: monthOfYear 0 is January.
                dt1 = new DateTime(year, monthOfYear + 1, dayOfMonth);
                btnDate1.Text = dt1.ToShortDateString();
            }
            else
            {
                dt2 = new DateTime(year, monthOfYear + 1, dayOfMonth);
                btnDate2.Text = dt2.ToShortDateString();
            }
        }
    }

    public class StringAdapter : BaseAdapter<string>
    {
        List<string> lines;
        Android.App.Activity act;

        public StringAdapter(Activity context, List<string> items)
        {
            act = context;
            lines = items;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override string this[int position]
        {
            get { return lines[position]; }
        }

        public override int Count
        {
            get { return lines.Count; }
        }

        /// <summary>
        /// Reuses convertView when the list offers one and only sets its text, so a recycled row
        /// shows the new line.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var line = lines[position];
            View view = convertView;
            if (view == null)
            {
                view = act.LayoutInflater.Inflate(Resource.Layout.transit, null);
            }
            view.FindViewById<TextView>(Resource.Id.tvFirstChart).Text = line;

            return view;
        }
    }
}
