/*
 * An Android screen lets the user edit the date, time, city and time zone for a transit chart. It
 * keeps a working copy in dt, gmt, city and timeZone until Save writes them to StaticAstroData and
 * SettingsDataContext. Date and time changes arrive from picker fragments, typed text or a found
 * natal record, and each change of date or zone goes through UpdateGmt to recompute the offset for
 * that date. Country and city choices flow through SetGeoData and SetCity, which also move the
 * time zone spinner and so bring the offset up to date. The file also holds two SQLite row types
 * keyed by date, and two classes that build a value between two such rows, one linear and one
 * wrapping on a 360-degree circle.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Timers;
using Android.Graphics;
using Android.Util;
using SQLite;

namespace AstrologicalChartsPro
{
	[Activity (Label = "",MainLauncher = false,Icon = "@mipmap/icon")]
	public class TransitDataActivity : Activity,DatePickerDialog.IOnDateSetListener,ISetTime
	{
		protected ImageButton buttonDate;
		protected ImageButton buttonTime;
		/// <summary>
		/// Working date and time, taken from the shared current value; changes stay here until Save
		/// copies them back to StaticAstroData.CurrentDateTime.
		/// </summary>
		DateTime dt = StaticAstroData.CurrentDateTime;
		/// <summary>
		/// Offset from GMT for dt in the chosen zone, recomputed by UpdateGmt and shown through
		/// StaticAstroData.ToStringGmt.
		/// </summary>
		Double gmt = StaticAstroData.CurrentGmt;
        Spinner spCountry,spCity,spTimeZone;
        TextView tvGmt, tvDate,tvTime;
        /// <summary>
        /// Ids of the current zone and city; a zone id of 0 is the one ChbUseGps_CheckedChange
        /// offers when GPS is turned on.
        /// </summary>
        int idTz, idCity;
        /// <summary>
        /// Passed to every SelectCityDialog; InitCreat sets it on non-tablets only, to true when
        /// the time field is empty at that moment.
        /// </summary>
        bool showBtnAdd;
        Countries country;
        IEnumerable<Cities> cities; 
		Cities city;
		BackgroundWorker bw;
		TimeZones timeZone;
		CheckBox chbUseGps;
        ProgressDialog dialog;
        /// <summary>
        /// City id when the screen was filled; Save compares it with the chosen city to decide
        /// whether to clear the GPS check box.
        /// </summary>
        int idCityStart;
        /// <summary>
        /// Rebuilt whenever the country changes, so it lists the cities of the selected country.
        /// </summary>
        SelectCityDialog dialogSelectCity;
        /// <summary>
        /// Set on the first OnStart so the event handlers are attached once, even though OnStart
        /// runs each time the activity comes back to the foreground.
        /// </summary>
        bool eventSet;


        /// <summary>
        /// Only the action bar is set up here; the layout and views are bound in InitCreat.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            ActionBar.SetHomeButtonEnabled(true);
            ActionBar.Title = GetText(Resource.String.transit_data);
        }
				
		/// <summary>
		/// Loads the Natal layout, binds the views, fills the date, time and offset text, wires the
		/// picker buttons and fills the country and zone spinners. OnStart uses these views through
		/// SetGeoData, so this must run before it.
		/// </summary>
		protected void InitCreat()
		{
            SetContentView (Resource.Layout.Natal);
            this.Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);

            StaticAstroData.IsNatal = false;                      
            tvGmt = FindViewById<TextView>(Resource.Id.tv_GMT_t);
            spCountry = FindViewById<Spinner>(Resource.Id.sp_country);
            spCity = FindViewById<Spinner>(Resource.Id.sp_city);
            spTimeZone = FindViewById<Spinner>(Resource.Id.sp_timeZone);
            // The date and time views are EditText, so the user can also type into them; the
            // TextChanged handlers deal with that input.
            tvDate = FindViewById<EditText>(Resource.Id.tv_date);
            tvTime = FindViewById<EditText>(Resource.Id.tv_time);
            if (!StaticAstroData.IsTablet)
            {
                showBtnAdd = string.IsNullOrEmpty(tvTime.Text);
            }
            chbUseGps = FindViewById<CheckBox>(Resource.Id.chb_UseGps);
            // The box is set here before OnStart attaches ChbUseGps_CheckedChange, so no time zone
            // prompt appears.
            chbUseGps.Checked = (Boolean)(SettingsDataContext.Sdc["UseGps"]);
         
       
            SetDateTimeGmt ();

			buttonDate = FindViewById<ImageButton> (Resource.Id.button_date);        
			// Both pickers get the current dt and this activity as listener, so their results come
			// back through OnDateSet and SetTime.
			buttonDate.Click += (a, b) => {	 
				DatePickerDialogFragment df = new DatePickerDialogFragment (this, dt, this);
				df.Show (FragmentManager, "dialog_fragment");
			};


			buttonTime = FindViewById<ImageButton> (Resource.Id.button_time); 
			buttonTime.Click += (a, b) => {	 
				TimePickerDialogFragment df = new TimePickerDialogFragment (this, dt, this);
				df.Show (FragmentManager, "dialog_fragment");
			};	

            // The adapters use the shared lists as they stand, so spinner positions equal list
            // indexes; the ItemSelected handlers rely on this when they call ElementAt.
            spCountry.Adapter = new ArrayAdapter<Countries>(this, Android.Resource.Layout.SimpleListItem1, StaticAstroData.Gdc.ListCountries);           
            spTimeZone.Adapter = new ArrayAdapter<TimeZones>(this, Android.Resource.Layout.SimpleListItem1, StaticAstroData.Gdc.ListTimeZones);

		}

        /// <summary>
        /// Checking the box offers a switch to the zone with id 0, and unchecking it while on zone
        /// 0 offers a switch back to the city's own zone. Either case needs a city and a zone
        /// already chosen. Only OK changes the spinner selection, which then runs
        /// spTimeZone_ItemSelected and UpdateGmt; Cancel leaves the zone as it is.
        /// </summary>
        void ChbUseGps_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                if ((city != null) && (timeZone != null) && (idTz > 0))
                {
                    TimeZones newTz = StaticAstroData.Gdc.ListTimeZones.FirstOrDefault((t) => { return t.IdTimeZone == 0; });
                    if (newTz != null)
                    {
                        new AlertDialog.Builder(this).SetPositiveButton(GetString(Resource.String.ok), (sender2, args) => { spTimeZone.SetSelection(StaticAstroData.Gdc.ListTimeZones.IndexOf(newTz)); })
                        .SetNegativeButton(GetString(Resource.String.cancel), (sender3, args) => { }).SetMessage(string.Format(GetString(Resource.String.gmtLocal), "'" + newTz.TimeZoneName + "'"))
                        .SetTitle(GetString(Resource.String.tz_and_gps)).Show();
                    }
                }
            }
            else
            {
                if ((city != null) && (timeZone != null) && (idTz == 0))
                {
                    TimeZones newTz = StaticAstroData.Gdc.ListTimeZones.FirstOrDefault((t) => { return t.IdTimeZone == city.TimeZoneId; });
                    if (newTz != null)
                    {
                        new AlertDialog.Builder(this).SetPositiveButton(GetString(Resource.String.ok), (sender2, args) => { spTimeZone.SetSelection(StaticAstroData.Gdc.ListTimeZones.IndexOf(newTz)); })
                        .SetNegativeButton(GetString(Resource.String.cancel), (sender3, args) => { }).SetMessage(string.Format(GetString(Resource.String.gmtLocal), "'" + newTz.TimeZoneName + "'"))
                        .SetTitle(GetString(Resource.String.tz_and_gps)).Show();
                    }
                }
            }
        }


        /// <summary>
        /// Writes all three fields from dt and gmt; the TextChanged handlers skip text equal to
        /// dt's own formatting, so this does not feed back into them.
        /// </summary>
        void SetDateTimeGmt()
        {
            tvDate.Text = dt.ToShortDateString();
            tvTime.Text = dt.ToLongTimeString();
            tvGmt.Text = StaticAstroData.ToStringGmt(gmt);
        }


        /// <summary>
        /// id is the country to select, and ct becomes the only entry in the city spinner and the
        /// preselected city of the new SelectCityDialog. If no country has that id, nothing
        /// changes, including the dialog.
        /// </summary>
        void SetGeoData(Cities ct, int id)
        {
            country = StaticAstroData.Gdc.ListCountries.FirstOrDefault((c) => { return c.IdCountry == id; });
            if (country != null)
            {
                spCountry.SetSelection(StaticAstroData.Gdc.ListCountries.IndexOf(country));
                cities = StaticAstroData.Gdc.GetCities(country.IdCountry);                      
                spCity.Adapter = new CityAdapter(this, new List<Cities> { ct }); 
                dialogSelectCity = new SelectCityDialog(this, cities.ToList(), SetCity, ct,showBtnAdd);
            }
        }

        /// <summary>
        /// Callback from SearchNatalDialog that loads a stored natal's date, offset and city. The
        /// GPS handler is detached while this runs, so unchecking the box raises no prompt. gmt is
        /// taken as stored in the record, and idCityStart is set so Save treats this city as
        /// unchanged.
        /// </summary>
        void SetNatal(Natal natal)
        {
            chbUseGps.CheckedChange -= ChbUseGps_CheckedChange;
            chbUseGps.Checked = false;
            dt = natal.DateTimeValue;
            gmt = natal.GmtValue;
            SetDateTimeGmt();
            idCityStart = idCity = natal.CityId;
            city = StaticAstroData.Gdc.ListCities.FirstOrDefault((c) => { return c.IdCity == idCity; });
            if (city != null)
            {
                idTz = city.TimeZoneId;
                SetGeoData(city, city.CountryId);
                timeZone = StaticAstroData.Gdc.ListTimeZones.FirstOrDefault((t) => { return t.IdTimeZone == idTz; });
                if (timeZone != null)
                {
                    spTimeZone.SetSelection(StaticAstroData.Gdc.ListTimeZones.IndexOf(timeZone));
                }
            }
            chbUseGps.CheckedChange += ChbUseGps_CheckedChange;
        }
      
		/// <summary>
		/// Usually the city and zone come from settings, with StaticAstroData.CurrentCity used in
		/// place of the settings city when set. When EditCityActivity has left a city in NewCity,
		/// that city is used and the offset is recomputed. In that second case idCityStart keeps
		/// its old value, so Save sees the city as changed.
		/// </summary>
		protected override void OnStart()
		{
            if (EditCityActivity.NewCity == null)
            {
                idCityStart =  idCity = (Int32)SettingsDataContext.Sdc["City"];
                idTz = (Int32)SettingsDataContext.Sdc["TimeZone"];
				// When CurrentCity is set it wins, but idCity still holds the id read from
				// settings.
				city =  StaticAstroData.CurrentCity==null? StaticAstroData.Gdc.ListCities.FirstOrDefault((c) => { return c.IdCity == idCity; }):StaticAstroData.CurrentCity;
				if (city != null)
				{
                    SetGeoData(city, city.CountryId);
                    timeZone = StaticAstroData.Gdc.ListTimeZones.FirstOrDefault((t) => { return t.IdTimeZone == idTz; });
                    if (timeZone != null)
                    {
                        spTimeZone.SetSelection(StaticAstroData.Gdc.ListTimeZones.IndexOf(timeZone));
                    }                   
				}		
			}
            else
            {
                city = EditCityActivity.NewCity;
                idCity = EditCityActivity.NewCity.IdCity;
                idTz = EditCityActivity.NewCity.TimeZoneId;
                SetGeoData(city, 199);
                timeZone = StaticAstroData.Gdc.ListTimeZones.FirstOrDefault((t) => { return t.IdTimeZone == idTz; });
                if (timeZone != null)
                {
                    spTimeZone.SetSelection(StaticAstroData.Gdc.ListTimeZones.IndexOf(timeZone));
                    UpdateGmt();
                }
            }

            if (!eventSet)
            {
                eventSet = true;
                tvDate.TextChanged += tvDate_TextChanged;
                tvTime.TextChanged += tvTime_TextChanged;
                spCountry.ItemSelected += spCountry_ItemSelected;
                spCity.Touch += spCity_Touch;
                spTimeZone.ItemSelected += spTimeZone_ItemSelected;
                chbUseGps.CheckedChange += ChbUseGps_CheckedChange;
            }
			base.OnStart();
		}

        /// <summary>
        /// On finger up the city spinner opens SelectCityDialog instead of its own list. Selection
        /// 0 is the only entry of the single-item adapter, and the WasShown check keeps the same
        /// dialog from being shown twice.
        /// </summary>
        void spCity_Touch(object sender, View.TouchEventArgs e)
        {
            if (e.Event.ActionMasked==MotionEventActions.Up)
            {
                spCity.SetSelection(0);
                if ((dialogSelectCity != null) && !dialogSelectCity.WasShown)
                {
                    dialogSelectCity.Show(FragmentManager, "dialog_fragment");
                }
            }
        }

        /// <summary>
        /// Copies the working values into StaticAstroData and SettingsDataContext and then leaves
        /// the screen. Suppose the user picked another city and left GPS as stored in settings: GPS
        /// is turned off, so the new city's Lat and Lng become current. If the user toggled GPS,
        /// that choice is kept. NewCity is cleared so the next OnStart reads settings.
        /// </summary>
        void Save()
		{
            // Detaching the handler keeps the Checked change below from raising a prompt.
            chbUseGps.CheckedChange -= ChbUseGps_CheckedChange;
			StaticAstroData.CurrentDateTime = dt;
			if (timeZone != null)
			{
				idTz = timeZone.IdTimeZone;
                SettingsDataContext.SetInt("TimeZone",idTz);
			}
			if (city != null) 
			{
                if ((idCityStart != city.IdCity) && chbUseGps.Checked == Convert.ToBoolean(SettingsDataContext.Sdc["UseGps"]))
                    chbUseGps.Checked = false;
                SettingsDataContext.SetInt("City",city.IdCity);
				StaticAstroData.CurrentCity = city;
                if (!chbUseGps.Checked)
				{
                    StaticAstroData.CurrentLat = city.Lat;
                    StaticAstroData.CurrentLng = city.Lng;
				}
			}
            SettingsDataContext.SetBool("UseGps",chbUseGps.Checked);
			StaticAstroData.CurrentGmt = gmt;
            // For return charts SetCicleDates runs on a BackgroundWorker behind a progress dialog,
            // and the screen closes when it completes; otherwise it closes at once.
            if (StaticAstroData.IsReturnChart)
            {
                bw = new BackgroundWorker();
                bw.DoWork += bw_DoWork;
                bw.RunWorkerCompleted += bw_RunWorkerCompleted;
                dialog = ProgressDialog.Show(this, GetString(Resource.String.call_reload), GetString(Resource.String.date_changed), true);
                dialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                dialog.Show();
                bw.RunWorkerAsync();
            }
            else
                OnBackPressed();
            EditCityActivity.NewCity = null;
		}

        /// <summary>
        /// Closes the progress dialog and leaves once the background recalculation has finished.
        /// </summary>
        void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            dialog.Cancel();
            dialog.Dismiss();
            OnBackPressed();
        }

        void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            StaticAstroData.SetCicleDates(StaticAstroData.ChartTypes); 
        }

        /// <summary>
        /// Blocks until a running worker is done, then clears NewCity so a city from
        /// EditCityActivity is not reused on the next visit.
        /// </summary>
        public override void OnBackPressed()
        {
            if ((bw != null) && bw.IsBusy)
            {
                do
                {
                } while (bw.IsBusy);
            }
            EditCityActivity.NewCity = null;
            base.OnBackPressed();
        }

		#region DatePickerDialog.IOnDateSetListener implementation

		/// <summary>
		/// monthOfYear is zero-based as in Android's DatePicker, hence the +1, and dt keeps its
		/// time of day. Years outside 1800–2099 are ignored; for example, picking 2100 leaves dt
		/// unchanged.
		/// </summary>
		public void OnDateSet (DatePicker view, int year, int monthOfYear, int dayOfMonth)
		{
            if ((year >= 1800) && (year < 2100)) 
			{
                dt = new DateTime(year, monthOfYear + 1, dayOfMonth) + dt.TimeOfDay;
                tvDate.Text = dt.ToShortDateString();
				UpdateGmt ();
			}
		}


		#endregion

		#region ISetTime implementation

		/// <summary>
		/// Keeps the day of dt and replaces its time, so a ts of 06:30 gives 06:30 on the same day.
		/// The offset is then recomputed for the new moment.
		/// </summary>
		public void SetTime (TimeSpan ts)
		{
			dt = dt.Date + ts;
            tvTime.Text = dt.ToLongTimeString();
			UpdateGmt ();
		}

		#endregion

        /// <summary>
        /// Acts only on typed text: text equal to dt's short-date form was written by code and is
        /// skipped. Parsing and formatting both use the current culture, and the 1800–2099 year
        /// range matches OnDateSet. Text that does not parse stays in the field and leaves dt
        /// unchanged.
        /// </summary>
        void tvDate_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            DateTime temp;
            if ((tvDate.Text != dt.ToShortDateString()) && (DateTime.TryParse(tvDate.Text, out temp)) && (temp.Year >= 1800) && (temp.Year < 2100)) 
            {
                dt = temp.Date + dt.TimeOfDay;
                UpdateGmt();
            }
        }

        /// <summary>
        /// Same pattern for the time: only the time of day of the parsed value is used, and the day
        /// of dt stays.
        /// </summary>
        void tvTime_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            DateTime temp;
            if ((tvTime.Text != dt.ToLongTimeString()) && (DateTime.TryParse(tvTime.Text, out temp))) 
            {
                dt = dt.Date + temp.TimeOfDay;
                UpdateGmt();
            }
        }

        /// <summary>
        /// With a country already set, only a different country reloads the cities; before any
        /// country is set, position 0 is skipped, so the spinner's first selection does not reset
        /// the city. A new country selects its first city, if there is one, and gets a
        /// SelectCityDialog with no city preselected.
        /// </summary>
        void spCountry_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            var tempCtr = StaticAstroData.Gdc.ListCountries.ElementAt(e.Position);
            if ((tempCtr != null) && (country != null ? tempCtr.IdCountry != country.IdCountry : e.Position > 0))
            {
                country = tempCtr;
                cities = StaticAstroData.Gdc.GetCities(country.IdCountry);
                SetCity(cities.FirstOrDefault());
                dialogSelectCity = new SelectCityDialog(this, cities.ToList(), SetCity, null, showBtnAdd);
            }
        }

        /// <summary>
        /// Callback from SelectCityDialog and spCountry_ItemSelected; null, as from a country with
        /// no cities, changes nothing. Selecting the city's zone in the spinner lets
        /// spTimeZone_ItemSelected recompute the offset.
        /// </summary>
        void SetCity(Cities ct)
        {
            if (ct != null)
            {
                city = ct;
                idCity = city.IdCity;
                TimeZones tmpTZ = StaticAstroData.Gdc.ListTimeZones.FirstOrDefault((t) => { return t.IdTimeZone == city.TimeZoneId; }); 
                spTimeZone.SetSelection(StaticAstroData.Gdc.ListTimeZones.IndexOf(tmpTZ));
                spCity.Adapter = new CityAdapter(this, new List<Cities> { city });
            }
        }

		/// <summary>
		/// Uses the same guard as spCountry_ItemSelected: picking the current zone again does
		/// nothing, and before any zone is set position 0 is skipped.
		/// </summary>
		void spTimeZone_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			var tempTz = StaticAstroData.Gdc.ListTimeZones.ElementAt(e.Position);
			if ((tempTz != null) && (timeZone != null ? tempTz.IdTimeZone != timeZone.IdTimeZone : e.Position > 0)) 
			{
				timeZone = tempTz;
				idTz = timeZone.IdTimeZone;
				UpdateGmt ();
			}
		}	

		/// <summary>
		/// The offset depends on dt as well as the zone, so every change of date, time or zone
		/// calls this; without a zone, gmt keeps its last value.
		/// </summary>
		void UpdateGmt ()
		{			
			if (timeZone != null) {
				gmt = StaticAstroData.Gdc.GetTimeZoneGmt (timeZone.IdTimeZone, dt);
				tvGmt.Text = StaticAstroData.ToStringGmt (gmt);
			}
		}

		/// <summary>
		/// Any item not matched here, including the home button enabled in OnCreate, saves and
		/// leaves.
		/// </summary>
		public override bool OnMenuItemSelected (int featureId, IMenuItem item)
		{
			switch (item.ItemId) {
			case Resource.Id.gps:
				AddPlace ();
				break;
			case Resource.Id.editCity:
				EditPlace ();
				break;
            case Resource.Id.searchNatal:
                SearchNatalDialog searchDialog = new SearchNatalDialog(SetNatal);
                searchDialog.Show(FragmentManager, "dialog_fragment");
                break;
			default:
				Save ();
				break;
			}
			return base.OnMenuItemSelected (featureId, item);
		}

		/// <summary>
		/// A city created in EditCityActivity comes back through EditCityActivity.NewCity, which
		/// OnStart picks up.
		/// </summary>
		void AddPlace ()
		{			
            var intent = new Intent(this, typeof(EditCityActivity));
            intent.PutExtra ("IdCity",0);
			this.StartActivity(intent);
		}

		/// <summary>
		/// Only cities with an id above 99400 open for editing; all others show the not_edit toast.
		/// </summary>
		void EditPlace ()
		{
            if (city != null && city.IdCity > 99400)
            {
                var intent = new Intent(this, typeof(EditCityActivity));
                intent.PutExtra("IdCity", city.IdCity);
                this.StartActivity(intent);
            }
            else
                Toast.MakeText(this, GetString(Resource.String.not_edit),ToastLength.Short).Show();
		}
	}

    /// <summary>
    /// Wraps DatePickerDialog in a fragment. The parameterless constructor lets Android recreate
    /// the fragment, but then context is null, and OnCreateDialog dismisses it instead of building
    /// a picker with no listener.
    /// </summary>
    public class DatePickerDialogFragment : DialogFragment
    {
        readonly Context context;
        DateTime date;
        readonly DatePickerDialog.IOnDateSetListener listener;

        public DatePickerDialogFragment() { }

        public DatePickerDialogFragment(Context cont, DateTime d, DatePickerDialog.IOnDateSetListener listen)
        {
            context = cont;
            date = d;
            listener = listen;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            if (context == null)
            {
                Dismiss();
                return base.OnCreateDialog(savedInstanceState);
            }
            // The month is made zero-based for DatePickerDialog, the reverse of the +1 in
            // OnDateSet.
            return new DatePickerDialog(context, listener, date.Year, date.Month - 1, date.Day) { DatePicker = { MinDate = -5364576000000 } };
        }
    }

    /// <summary>
    /// SQLite row, one per DateId, holding a latitude and a speed for each body as floats;
    /// LatSpeedMidle interpolates between two of these.
    /// </summary>
    public class LatSpeed
    {
        [PrimaryKey]
        public DateTime DateId { get; set; }
        public Single SunLat { get; set; }
        public Single SunSpeed { get; set; }
        public Single MoonLat { get; set; }
        public Single MoonSpeed { get; set; }
        public Single MercuryLat { get; set; }
        public Single MercurySpeed { get; set; }
        public Single VenusLat { get; set; }
        public Single VenusSpeed { get; set; }
        public Single MarsLat { get; set; }
        public Single MarsSpeed { get; set; }
        public Single JupiterLat { get; set; }
        public Single JupiterSpeed { get; set; }
        public Single SaturnLat { get; set; }
        public Single SaturnSpeed { get; set; }
        public Single UranusLat { get; set; }
        public Single UranusSpeed { get; set; }
        public Single NeptuneLat { get; set; }
        public Single NeptuneSpeed { get; set; }
        public Single PlutoLat { get; set; }
        public Single PlutoSpeed { get; set; }
    }

    /// <summary>
    /// SQLite row keyed by DateId with an Up and a Down value for each planet from Mercury to
    /// Pluto; NodesMidle interpolates these on a circle.
    /// </summary>
    public class Nodes
    {
        [PrimaryKey]
        public DateTime DateId { get; set; }
        public Single MercuryUp { get; set; }
        public Single MercuryDown { get; set; }
        public Single VenusUp { get; set; }
        public Single VenusDown { get; set; }
        public Single MarsUp { get; set; }
        public Single MarsDown { get; set; }
        public Single JupiterUp { get; set; }
        public Single JupiterDown { get; set; }
        public Single SaturnUp { get; set; }
        public Single SaturnDown { get; set; }
        public Single UranusUp { get; set; }
        public Single UranusDown { get; set; }
        public Single NeptuneUp { get; set; }
        public Single NeptuneDown { get; set; }
        public Single PlutoUp { get; set; }
        public Single PlutoDown { get; set; }
    }

    /// <summary>
    /// Builds the values at dt between rows ls1 and ls2; the caller supplies the two rows, and only
    /// the time of day of dt sets the weight.
    /// </summary>
    public class LatSpeedMidle
    {
        public LatSpeedMidle(LatSpeed ls1, LatSpeed ls2, DateTime dt)
        {
            DateId = dt;
            // Weight from ToTimeNum: 0 gives ls1's values and 1 gives ls2's.
            Single time = StaticAstroData.ToTimeNum(dt.TimeOfDay);
            SunLat = GetAngleBetween(ls1.SunLat, ls2.SunLat, time);
            SunSpeed = GetAngleBetween(ls1.SunSpeed,ls2.SunSpeed,time);
            MoonLat = GetAngleBetween(ls1.MoonLat,ls2.MoonLat,time);
            MoonSpeed = GetAngleBetween(ls1.MoonSpeed, ls2.MoonSpeed, time); 
            MercuryLat = GetAngleBetween(ls1.MercuryLat, ls2.MercuryLat, time);
            MercurySpeed = GetAngleBetween(ls1.MercurySpeed, ls2.MercurySpeed, time); 
            VenusLat = GetAngleBetween(ls1.VenusLat, ls2.VenusLat, time); 
            VenusSpeed = GetAngleBetween(ls1.VenusSpeed, ls2.VenusSpeed, time); 
            MarsLat = GetAngleBetween(ls1.MarsLat, ls2.MarsLat, time);
            MarsSpeed = GetAngleBetween(ls1.MarsSpeed, ls2.MarsSpeed, time);  
            JupiterLat = GetAngleBetween(ls1.JupiterLat, ls2.JupiterLat, time); 
            JupiterSpeed = GetAngleBetween(ls1.JupiterSpeed, ls2.JupiterSpeed, time); 
            SaturnLat = GetAngleBetween(ls1.SaturnLat, ls2.SaturnLat, time);
            SaturnSpeed = GetAngleBetween(ls1.SaturnSpeed, ls2.SaturnSpeed, time);
            UranusLat = GetAngleBetween(ls1.UranusLat, ls2.UranusLat, time);
            UranusSpeed = GetAngleBetween(ls1.UranusSpeed, ls2.UranusSpeed, time); 
            NeptuneLat = GetAngleBetween(ls1.NeptuneLat, ls2.NeptuneLat, time); 
            NeptuneSpeed = GetAngleBetween(ls1.NeptuneSpeed, ls2.NeptuneSpeed, time);
            PlutoLat = GetAngleBetween(ls1.PlutoLat, ls2.PlutoLat, time);  
            PlutoSpeed = GetAngleBetween(ls1.PlutoSpeed, ls2.PlutoSpeed, time);  
        }

        public DateTime DateId { get;private set; }
        public Single SunLat { get;private set; }
        public Single SunSpeed { get;private set; }
        public Single MoonLat { get;private set; }
        public Single MoonSpeed { get;private set; }
        public Single MercuryLat { get;private set; }
        public Single MercurySpeed { get;private set; }
        public Single VenusLat { get;private set; }
        public Single VenusSpeed { get;private set; }
        public Single MarsLat { get;private set; }
        public Single MarsSpeed { get;private set; }
        public Single JupiterLat { get;private set; }
        public Single JupiterSpeed { get;private set; }
        public Single SaturnLat { get;private set; }
        public Single SaturnSpeed { get;private set; }
        public Single UranusLat { get;private set; }
        public Single UranusSpeed { get;private set; }
        public Single NeptuneLat { get;private set; }
        public Single NeptuneSpeed { get; private set; }
        public Single PlutoLat { get;private set; }
        public Single PlutoSpeed { get; private set; }

        /// <summary>
        /// Straight linear step with no wrap at 360, unlike NodesMidle; for example, 1.0 and 3.0
        /// with part 0.25 give 1.5.
        /// </summary>
        Single GetAngleBetween(Single planetAngle1, Single planetAngle2, Single part)
        {            
            return planetAngle1+(planetAngle2-planetAngle1)*part;
        }
    }


    /// <summary>
    /// Same scheme as LatSpeedMidle for Nodes rows, but the values are treated as angles and kept
    /// in 0 to 360.
    /// </summary>
    public class NodesMidle
    {
        public NodesMidle(Nodes n1, Nodes n2, DateTime dt)
        {
            DateId = dt;
            Single part = StaticAstroData.ToTimeNum(dt.TimeOfDay);
            MercuryUp = GetAngleBetween(n1.MercuryUp, n2.MercuryUp, part);
            MercuryDown = GetAngleBetween(n1.MercuryDown, n2.MercuryDown, part);
            VenusUp = GetAngleBetween(n1.VenusUp, n2.VenusUp, part);
            VenusDown = GetAngleBetween(n1.VenusDown, n2.VenusDown, part);
            MarsUp = GetAngleBetween(n1.MarsUp, n2.MarsUp, part);
            MarsDown = GetAngleBetween(n1.MarsDown, n2.MarsDown, part);
            JupiterUp = GetAngleBetween(n1.JupiterUp, n2.JupiterUp, part);
            JupiterDown = GetAngleBetween(n1.JupiterDown, n2.JupiterDown, part);
            SaturnUp = GetAngleBetween(n1.SaturnUp, n2.SaturnUp, part);
            SaturnDown = GetAngleBetween(n1.SaturnDown, n2.SaturnDown, part);
            UranusUp = GetAngleBetween(n1.UranusUp, n2.UranusUp, part);
            UranusDown = GetAngleBetween(n1.UranusDown, n2.UranusDown, part);
            NeptuneUp = GetAngleBetween(n1.NeptuneUp, n2.NeptuneUp, part);
            NeptuneDown = GetAngleBetween(n1.NeptuneDown, n2.NeptuneDown, part);
            PlutoUp = GetAngleBetween(n1.PlutoUp, n2.PlutoUp, part);
            PlutoDown = GetAngleBetween(n1.PlutoDown, n2.PlutoDown, part);
        }

        public DateTime DateId { get;set; }        
        public Single MercuryUp { get;set; }      
        public Single MercuryDown { get;set; }    
        public Single VenusUp { get;set; }        
        public Single VenusDown { get;set; }       
        public Single MarsUp { get;set; }         
        public Single MarsDown { get;set; }       
        public Single JupiterUp { get;set; }      
        public Single JupiterDown { get;set; }    
        public Single SaturnUp { get;set; }       
        public Single SaturnDown { get;set; }     
        public Single UranusUp { get;set; }       
        public Single UranusDown { get;set;}      
        public Single NeptuneUp { get;set; }      
        public Single NeptuneDown { get;set;}      
        public Single PlutoUp { get;set; }        
        public Single PlutoDown { get;set; }

        /// <summary>
        /// Takes the short way round the circle: the difference is brought into −180..180 and the
        /// result into 0..360. For example, from 350 to 10 the difference is −340, which becomes
        /// 20; with part 0.5 this gives 350 + 10 = 360, wrapped to 0.
        /// </summary>
        Single GetAngleBetween(Single planetAngle1, Single planetAngle2, Single part)
        {           
            Single dif= planetAngle2-planetAngle1;
            if (dif > 180)
                dif -= 360;
            if (dif < -180)
                dif += 360;
            Single temp= planetAngle1+(dif)*part;
            if (temp >= 360)
                temp -= 360;
            if (temp < 0)
                temp += 360;
            return temp;
        }

    }
}
