using System;
using System.Globalization;
using System.Linq;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro
{
	/// <summary>
	/// Adds a user place (extra "IdCity" 0) or edits one (an id above 99400): name, coordinates in
	/// decimal degrees (north and east positive) and time zone. The saved city is handed back to the
	/// calling screen through NewCity, which that screen clears after use.
	/// </summary>
	[Activity (ConfigurationChanges=(ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden))]
	public class EditCityActivity : Activity
	{
		public static Cities NewCity { get; set; }

		Cities city;
		EditText txtCityName, txtLat, txtLng;
		Spinner spTimeZone;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			if (StaticAstroData.IsDarkMode)
				SetTheme (Resource.Style.ThemeDark2);
			else
				SetTheme (Android.Resource.Style.ThemeHoloLight);

			ActionBar.SetDisplayHomeAsUpEnabled (true);
			ActionBar.SetHomeButtonEnabled (true);
			ActionBar.Title = GetText (Resource.String.GeoSelect);

			SetContentView (Resource.Layout.edit_city);

			txtCityName = FindViewById<EditText> (Resource.Id.txtCityName);
			txtLat = FindViewById<EditText> (Resource.Id.txtLat);
			txtLng = FindViewById<EditText> (Resource.Id.txtLng);
			spTimeZone = FindViewById<Spinner> (Resource.Id.spTimeZone);
			spTimeZone.Adapter = new ArrayAdapter<TimeZones> (this, Android.Resource.Layout.SimpleListItem1, StaticAstroData.Gdc.ListTimeZones);

			// Only user places (ids above 99400) are edited; any other id opens an empty new place.
			int idCity = Intent.GetIntExtra ("IdCity", 0);
			if (idCity > 99400)
				city = StaticAstroData.Gdc.ListCities.FirstOrDefault (c => c.IdCity == idCity);

			double lat, lng;
			int idTz;
			if (city != null) {
				txtCityName.Text = city.Name;
				lat = city.Lat;
				lng = city.Lng;
				idTz = city.TimeZoneId;
			} else {
				// A new place starts at the current coordinates (the GPS fix when it is used) and in
				// the current place's zone, else in the Local zone (id 0).
				lat = StaticAstroData.CurrentLat;
				lng = StaticAstroData.CurrentLng;
				idTz = StaticAstroData.CurrentCity != null ? StaticAstroData.CurrentCity.TimeZoneId : 0;
			}
			txtLat.Text = lat.ToString ("0.####", CultureInfo.InvariantCulture);
			txtLng.Text = lng.ToString ("0.####", CultureInfo.InvariantCulture);
			var tzIndex = StaticAstroData.Gdc.ListTimeZones.FindIndex (t => t.IdTimeZone == idTz);
			if (tzIndex < 0)
				tzIndex = StaticAstroData.Gdc.ListTimeZones.FindIndex (t => t.IdTimeZone == 0);
			spTimeZone.SetSelection (tzIndex);
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			MenuInflater.Inflate (Resource.Menu.homes_info_sign_menu, menu);
			return base.OnCreateOptionsMenu (menu);
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			// The save item stores the place; home leaves without a change.
			if (item.ItemId == Resource.Id.data_change)
				Save ();
			else
				OnBackPressed ();
			return base.OnOptionsItemSelected (item);
		}

		void Save ()
		{
			var name = txtCityName.Text == null ? string.Empty : txtCityName.Text.Trim ();
			if (string.IsNullOrEmpty (name)) {
				Toast.MakeText (this, GetString (Resource.String.ErrorStringEmpty), ToastLength.Short).Show ();
				return;
			}
			double lat, lng;
			if (!ParseDegrees (txtLat.Text, 90, out lat) || !ParseDegrees (txtLng.Text, 180, out lng)) {
				Toast.MakeText (this, GetString (Resource.String.ErrorCoordinates), ToastLength.Short).Show ();
				return;
			}
			var tz = StaticAstroData.Gdc.ListTimeZones [spTimeZone.SelectedItemPosition];

			if (city == null) {
				city = new Cities (name, (float)lat, (float)lng, tz.IdTimeZone);
				StaticAstroData.Gdc.InsertCity (city);
			} else {
				city.Name = name;
				city.Lat = (float)lat;
				city.Lng = (float)lng;
				city.TimeZoneId = tz.IdTimeZone;
				// The display strings are cached; clearing them makes the lists show the new values.
				city.LatShow = city.LngShow = city.LatLng = null;
				StaticAstroData.Gdc.UpdateCity (city);
			}
			NewCity = city;
			Finish ();
		}

		/// <summary>
		/// Reads decimal degrees with a point or a comma; false when empty, unreadable or beyond
		/// the limit.
		/// </summary>
		static bool ParseDegrees (string text, double limit, out double value)
		{
			value = 0;
			if (string.IsNullOrWhiteSpace (text))
				return false;
			return double.TryParse (text.Trim ().Replace (',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value)
				&& Math.Abs (value) <= limit;
		}
	}
}
