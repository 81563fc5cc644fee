/*
 * A fragment for editing one natal record: its name, notes, birth date and time, place, GMT offset
 * and photo. The working values live in dt, city, timeZone and gmt, and the record list comes from
 * the base class. OnCreateView builds the controls once, loads the list, selects the record stored
 * under KeyNatal and fills the controls through SetEditingData. Changes to the date, time or place
 * call UpdateGmt to refresh the offset. AddNatal and SaveNatal read the controls back and write
 * through StaticAstroData.Ndc, then reload the list. Four virtual members tie the fragment to the
 * first chart's shared state, and a subclass redirects them to the second chart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Java.IO;
using Java.Net;
using Android.Provider;
using Android.Database;
using Environment = Android.OS.Environment;
using Uri = Android.Net.Uri;
using AlertDialog = Android.App.AlertDialog;
using IOException = Java.IO.IOException;
using File = Java.IO.File;
using System.IO;
using Console = System.Console;
using Toast = Android.Widget.Toast;
using AUri = Android.Net.Uri;
using String = System.String;
using Object = Java.Lang.Object;

namespace AstrologicalChartsPro
{
	/// <summary>
	/// The date-picker callback and ISetTime let the date and time dialogs, which receive this
	/// fragment, report back into OnDateSet and SetTime.
	/// </summary>
	public class NatalDataTabletFragment : NatalDataFragmentBase, DatePickerDialog.IOnDateSetListener, ISetTime
	{
		private TextView tvDate;
		private TextView tvTime;
		private EditText txtName;
		private EditText txtNotes;
		private Button buttonSelectPhoto;
		private ImageView imgNatalPhoto;
		private ImageButton buttonDate;
		private ImageButton buttonTime;
		private Spinner spHours;
		private Spinner spMinutes;
		private Spinner spCountry;
		private Spinner spCity;
		private RadioButton rbPlus;
		private RadioButton rbMinus;
		private Countries country;
		private IEnumerable<Cities> cities;
		private Cities city;
		private TimeZones timeZone;
		/// <summary>
		/// dt is the working birth date and time shown in tvDate and tvTime, and it is the value
		/// written to DateTimeValue on save.
		/// </summary>
		private DateTime dt;
		private string photoName;
		private bool placeChanged;
		/// <summary>
		/// gmt is the current offset in hours, so 5.5 means +5:30. startGmt is the offset the
		/// record was loaded with, which DoRelocation uses to shift dt.
		/// </summary>
		private float gmt, startGmt;
		/// <summary>
		/// These are the spinner sources: hours 0 to 14 and minutes 0 to 59, filled once by the
		/// static constructor. Because a spinner position equals its value, the offset can be read
		/// back from the positions.
		/// </summary>
		private static List<int> list60 = new List<int>();
		private static List<int> list15 = new List<int>();
		/// <summary>
		/// This is the cached city picker for the current country. It is cleared when the city is
		/// set from data, so the next touch builds a new one.
		/// </summary>
		private SelectCityDialog dialogSelectCity;

		public NatalDataTabletFragment(Activity act)
			: base(act)
		{
			// The fragment starts in the catalog whose id is CatalogId1. If none matches,
			// SelectedCatalog is null and AddNatal falls back to catalog id 1.
			SelectedCatalog = StaticAstroData.Ndc.Catalogs.FirstOrDefault(f => f.IdCatalog == StaticAstroData.CatalogId1);
		}

		static NatalDataTabletFragment()
		{
			for (int i = 0; i < 60; i++)
				list60.Add(i);
			for (int i = 0; i < 15; i++)
				list15.Add(i);
		}

		public Cities City
		{
			get { return city; }
			set { city = value; }
		}

		public bool PlaceChanged
		{
			get { return placeChanged; }
			set { placeChanged = value; }
		}

		#region основная инициализация и события
		// -- body of fragment onCreateView method
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The view is built only once, and later calls return the same view, so the event
			// handlers are never attached twice.
			if (view == null)
			{
				view = inflater.Inflate(Resource.Layout.NatalDataFrTab, null);
				btnCatalog = view.FindViewById<Button>(Resource.Id.button1);
				lv = view.FindViewById<ListView>(Resource.Id.listView1);
				lv.ChoiceMode = ChoiceMode.Single;
				lv.ItemClick += OnItemClicked;
				btnCatalog.Click += (a, b) => new SelectCatalogDialog(LoadDataByCatalog, SelectedCatalog).Show(FragmentManager, "dialog_fragment");
				tvDate = view.FindViewById<EditText>(Resource.Id.tvShortDate);
				tvTime = view.FindViewById<EditText>(Resource.Id.tvShortTime);
				txtName = view.FindViewById<EditText>(Resource.Id.txtName);
				txtNotes = view.FindViewById<EditText>(Resource.Id.txtNotes);
				spHours = view.FindViewById<Spinner>(Resource.Id.spinnerHour);
				spMinutes = view.FindViewById<Spinner>(Resource.Id.spinnerMinute);
				spCountry = view.FindViewById<Spinner>(Resource.Id.spinnerCountry);
				spCity = view.FindViewById<Spinner>(Resource.Id.spinnerCity);
				rbPlus = view.FindViewById<RadioButton>(Resource.Id.rbPlus);
				rbMinus = view.FindViewById<RadioButton>(Resource.Id.rbMinus);
				imgNatalPhoto = view.FindViewById<ImageView>(Resource.Id.imageViewNatalPhoto);
				buttonSelectPhoto = view.FindViewById<Button>(Resource.Id.buttonSelectPhoto);
				// The button toggles. With no photo it opens an image chooser through the
				// activity, so the result (request code 0) goes to the activity. With a photo it
				// clears photoName and hides the image, so the next save drops the photo.
				buttonSelectPhoto.Click += (a, b) =>
				{
					if (String.IsNullOrEmpty(photoName))
					{
						activity.Intent = new Intent();
						activity.Intent.SetType("image/*");
						activity.Intent.SetAction(Intent.ActionGetContent);
						activity.StartActivityForResult(Intent.CreateChooser(activity.Intent, activity.GetString(Resource.String.SelectPhoto)), 0);
					}
					else
					{
						photoName = String.Empty;
						buttonSelectPhoto.Text = activity.GetString(Resource.String.SelectPhoto);
						imgNatalPhoto.Visibility = ViewStates.Gone;
						imgNatalPhoto.SetImageResource(Resource.Drawable.natalblue);
					}
				};
				spHours.Adapter = new NumericAdapter(Activity, list15);
				spMinutes.Adapter = new Numeric00Adapter(Activity, list60);
				spCountry.Adapter = new ArrayAdapter<Countries>(Activity, Android.Resource.Layout.SimpleSpinnerDropDownItem,
						StaticAstroData.Gdc.ListCountries);
				tvDate.TextChanged += tvDate_TextChanged;
				tvTime.TextChanged += tvTime_TextChanged;
				spCountry.ItemSelected += spCountry_ItemSelected;
				spCity.Touch += spCity_Touch;
				// The list must be loaded before SetSelected looks up the stored id.
				// SetEditingData then fills the controls from whatever NatalObject became; null
				// shows the current date and place.
				LoadNatals();
				SetSelected();
				SetEditingData(NatalObject);
				buttonDate = view.FindViewById<ImageButton>(Resource.Id.buttonDate);
				buttonDate.Click += (a, b) => new DatePickerDialogFragment(activity, dt, this).Show(FragmentManager, "dialog_fragment");
				buttonTime = view.FindViewById<ImageButton>(Resource.Id.buttonTime);
				buttonTime.Click += (a, b) => new TimePickerDialogFragment(activity, dt, this).Show(FragmentManager, "dialog_fragment");
				if (StaticAstroData.IsDarkMode)
				{
					buttonDate.SetImageResource(Resource.Drawable.date_dark);
					buttonTime.SetImageResource(Resource.Drawable.time_blue_dark);
				}
			}
			return view;
		}

		/// <summary>
		/// Keeps the same instant but expresses it in the new place's offset: it subtracts the old
		/// offset and adds the new one. For example, 12:00 at +3 relocated to +5 becomes 14:00.
		/// startGmt becomes 5, so a second call without a new place only shows the toast.
		/// </summary>
		public void DoRelocation()
		{
			if (placeChanged)
			{
				dt = dt.AddHours(-startGmt).AddHours(gmt);
				tvDate.Text = dt.ToShortDateString();
				tvTime.Text = StaticAstroData.ToTimeString(dt);
				startGmt = gmt;
				placeChanged = false;
			}
			else Toast.MakeText(activity, activity.GetString(Resource.String.PlaceNotChanged), ToastLength.Short).Show();
		}

		public int ImageViewRealsSize
		{
			// Returns the layout height, or 0 before the view has been created.
			get { return imgNatalPhoto == null ? 0 : imgNatalPhoto.LayoutParameters.Height; }
		}

		/// <summary>
		/// Sets photoName, so the next save keeps this photo. It does nothing if the view does not
		/// exist yet or the file is missing.
		/// </summary>
		public void ShowNatalPhoto(File javaFile, string fileNamePng)
		{
			if (imgNatalPhoto != null)
				if (javaFile.Exists())
				{
					imgNatalPhoto.SetImageURI(AUri.FromFile(javaFile));
					imgNatalPhoto.Visibility = ViewStates.Visible;
					photoName = fileNamePng;
					buttonSelectPhoto.Text = activity.GetString(Resource.String.DeletePhoto);
				}
		}

		/// <summary>
		/// The city spinner only ever holds the chosen city, so releasing a touch on it opens the
		/// picker dialog instead. The dialog is built lazily for the current country and is skipped
		/// while its WasShown flag is set.
		/// </summary>
		private void spCity_Touch(object sender, View.TouchEventArgs e)
		{
			if (e.Event.ActionMasked == MotionEventActions.Up)
			{
				spCity.SetSelection(0);
				if (dialogSelectCity == null && country != null)
				{
					cities = StaticAstroData.Gdc.GetCities(country.IdCountry);
					dialogSelectCity = new SelectCityDialog(Activity, cities.ToList(), SetCity, city, true);
				}
				if (dialogSelectCity != null && !dialogSelectCity.WasShown)
					dialogSelectCity.Show(FragmentManager, "dialog_fragment");
			}
		}

		/// <summary>
		/// Syncs the country spinner and the one-item city spinner to city, and drops the cached
		/// cities and dialog so a new picker is built. It does not call UpdateGmt, so the caller
		/// decides gmt.
		/// </summary>
		public void SelectSpinersItems()
		{
			if (city != null)
			{
				country = StaticAstroData.Gdc.ListCountries.FirstOrDefault(c => c.IdCountry == city.CountryId);
				if (country != null)
				{
					spCountry.SetSelection(StaticAstroData.Gdc.ListCountries.IndexOf(country));
					spCity.Adapter = new CityAdapter(activity, new List<Cities> { city });
				}
				cities = null;
				dialogSelectCity = null;
				timeZone = StaticAstroData.Gdc.ListTimeZones.FirstOrDefault(t => t.IdTimeZone == city.TimeZoneId);
			}
		}
		#endregion

		public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
		{
			// The picker's month is zero-based, hence the +1. Years outside 1800 to 2099 are
			// ignored without a message, and the time of day is kept.
			if (year >= 1800 && year < 2100)
			{
				dt = new DateTime(year, monthOfYear + 1, dayOfMonth) + dt.TimeOfDay;
				tvDate.Text = dt.ToShortDateString();
				UpdateGmt();
			}
		}

		public void SetTime(TimeSpan ts)
		{
			// Keeps the date and replaces the time. UpdateGmt then re-reads the offset, which is
			// looked up for the new moment.
			dt = dt.Date + ts;
			tvTime.Text = StaticAstroData.ToTimeString(dt);
			UpdateGmt();
		}

		private void tvDate_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
		{
			DateTime date;
			// This handler also fires when code sets tvDate.Text. Comparing with dt's own
			// formatted date stops that echo from being parsed again. Text that cannot be parsed,
			// or a year outside 1800 to 2099, leaves dt unchanged.
			if (tvDate.Text != dt.ToShortDateString() && DateTime.TryParse(tvDate.Text, out date)
				&& date.Year >= 1800 && date.Year < 2100)
			{
				dt = date.Date + dt.TimeOfDay;
				UpdateGmt();
			}
		}

		private void tvTime_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
		{
			DateTime time;
			// As with the date, the echo check skips text that dt itself produced; only the time
			// of day is taken from the parsed value.
			if (tvTime.Text != StaticAstroData.ToTimeString(dt) && DateTime.TryParse(tvTime.Text, out time))
			{
				dt = dt.Date + time.TimeOfDay;
				UpdateGmt();
			}
		}

		private void spCountry_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			// While no country is chosen, position 0 is skipped, so the spinner's first automatic
			// selection does not set a country. Once a country is set, picking the same one again
			// does nothing and the current city is kept.
			var co = StaticAstroData.Gdc.ListCountries.ElementAt(e.Position);
			if (country != null)
			{
				if (co != null && co.IdCountry != country.IdCountry)
					SetCountry(co);
			}
			else
				if (e.Position > 0)
					SetCountry(co);
		}

		private void SetCountry(Countries instance)
		{
			// Choosing a country moves to its first city, along with that city's time zone and
			// offset, and prepares a picker with no preselected city.
			if (instance != null)
			{
				country = instance;
				cities = StaticAstroData.Gdc.GetCities(country.IdCountry);
				SetCity(cities.FirstOrDefault());
				dialogSelectCity = new SelectCityDialog(Activity, cities.ToList(), SetCity, null, true);
			}
		}

		private void SetCity(Cities ct)
		{
			// A null city is ignored. A new city sets placeChanged, so DoRelocation can shift the
			// time; SetEditingData clears the flag when a record is loaded.
			if (ct != null)
			{
				city = ct;
				spCity.Adapter = new CityAdapter(activity, new List<Cities> { city });
				timeZone = StaticAstroData.Gdc.ListTimeZones.FirstOrDefault(t => t.IdTimeZone == city.TimeZoneId);
				UpdateGmt();
				placeChanged = true;
			}
		}

		public void UpdateGmt()
		{
			// The offset is looked up for the time zone at dt, so it can differ by date. With no
			// time zone, the previous gmt and controls stay as they are.
			if (timeZone != null)
			{
				gmt = (float)StaticAstroData.Gdc.GetTimeZoneGmt(timeZone.IdTimeZone, dt);
				SetGmtControls(gmt);
			}
		}

		private void SetGmtControls(double gmt)
		{
			// Splits a decimal offset into whole hours and rounded minutes. For example, -5.75
			// gives minus, 5 h and 45 min. 2.999 rounds to 60 minutes, which carries to 3 h 0 min.
			// An offset of zero leaves the radio buttons as they were.
			if (gmt > 0)
				rbPlus.Checked = true;
			if (gmt < 0)
				rbMinus.Checked = true;
			int hours = (int)Math.Floor(Math.Abs(gmt));
			int mins = (int)Math.Round((Math.Abs(gmt) - hours) * 60);
			if (mins > 59)
			{
				hours++;
				mins = 0;
			}
			spHours.SetSelection(hours);
			spMinutes.SetSelection(mins);
		}

		private float GetGmtValue()
		{
			// This reverses SetGmtControls and also stores the result in gmt. For example, 3 h and
			// 30 min with minus checked gives -3.5.
			gmt = spHours.SelectedItemPosition + spMinutes.SelectedItemPosition / 60f;
			if (rbMinus.Checked)
				gmt = -gmt;
			return gmt;
		}

		// -- event handler for ListItem clicked
		private void OnItemClicked(object sender, AdapterView.ItemClickEventArgs e)
		{
			// Clicks are ignored until the base has an adapter; the click position indexes natals
			// directly.
			if (adapter != null)
			{
				NatalObject = natals[e.Position];
				IdSelected = NatalObject.IdNatal;
				adapter.SetSelection(e.Position);
				SetEditingData(NatalObject);
			}
		}

		#region properties

		/// <summary>
		/// These virtual members bind the fragment to the first chart's id, record and settings
		/// key; the second-chart subclass overrides them so the same code edits the other chart.
		/// </summary>
		public virtual int IdSelected
		{
			get { return IdSelected1; }
			set { IdSelected1 = value; }
		}

		public virtual Natal NatalObject
		{
			get { return Natal1; }
			set { Natal1 = value; }
		}

		public virtual int NatalNumber { get { return 1; } }

		public virtual string KeyNatal { get { return "Natal1"; } }
		#endregion

		#region public

		// -- загрузка базы натальных данных из указанного каталога
		private void LoadDataByCatalog(CatalogNatal cat)
		{
			// Called by the catalog dialog. It reloads the list for that catalog and reselects the
			// stored record, or the first record if the stored one is not in this catalog.
			SelectedCatalog = cat;
			LoadNatals();
			SetSelected();
		}

		public void SetSelected()
		{
			SetSelected(KeyNatal);
		}

		public void DeleteNatal()
		{
			if (NatalObject == null)
				return;
			// After the delete the list is reloaded, while NatalObject still holds the deleted
			// record for the comparisons below. If that record was stored as Natal1 or Natal2, the
			// key moves to the first or last remaining record respectively.
			StaticAstroData.Ndc.DeleteNatal(NatalObject);
			LoadNatals();
			if (NatalObject.IdNatal == (int)SettingsDataContext.Sdc["Natal1"])
			{
				var nat = natals.FirstOrDefault();
				if (nat != null)
					SettingsDataContext.SetInt("Natal1", nat.IdNatal);
			}
			if (NatalObject.IdNatal == (int)SettingsDataContext.Sdc["Natal2"])
			{
				var nat = natals.LastOrDefault();
				if (nat != null)
					SettingsDataContext.SetInt("Natal2", nat.IdNatal);
			}
			SetSelected();
			SetEditingData(NatalObject);
		}

		public static void Save()
		{
			// Pushes each shared chart that is set to StaticAstroData; null charts are skipped.
			if (Natal1 != null)
				StaticAstroData.SetNatal1(Natal1);
			if (Natal2 != null)
				StaticAstroData.SetNatal2(Natal2);
		}

		public static void Swap()
		{
			// If the second chart is not loaded, it is fetched by the stored Natal2 id before the
			// exchange. Each slot is assigned only when its source is not null.
			if (Natal2 == null)
			{
				int idNatal2 = (int)SettingsDataContext.Sdc["Natal2"];
				Natal nat2 = StaticAstroData.Ndc.GetNatalById(idNatal2);
				Natal buf = Natal1;
				if (nat2 != null)
				{
					StaticAstroData.SetNatal1(nat2);
					Natal1 = nat2;
				}
				if (buf != null)
				{
					StaticAstroData.SetNatal2(buf);
					Natal2 = buf;
				}
			}
			else
			{
				StaticAstroData.SetNatal1(Natal2);
				Natal buf = Natal1;
				Natal1 = Natal2;
				if (buf != null)
				{
					StaticAstroData.SetNatal2(buf);
					Natal2 = buf;
				}
			}
		}

		protected void SetSelected(string key)
		{
			// A stored id of 0 means nothing is selected and leaves the selection untouched. An id
			// missing from the current list falls back to the first record and updates IdSelected,
			// but not the stored setting.
			int id = IdSelected = (int)SettingsDataContext.Sdc[key];
			if (id != 0 && lv != null)
			{
				NatalObject = natals.FirstOrDefault(n => n.IdNatal == id);
				if (NatalObject != null)
				{
					int idx = natals.IndexOf(NatalObject);
					lv.SetItemChecked(idx, true);
					lv.SetSelection(idx);
					if (adapter != null)
						adapter.SetSelection(idx);
				}
				else
				{
					NatalObject = natals.FirstOrDefault();
					if (NatalObject != null)
					{
						IdSelected = NatalObject.IdNatal;
						lv.SetItemChecked(0, true);
						lv.SetSelection(0);
						if (adapter != null)
							adapter.SetSelection(0);
					}
				}
				SetEditingData(NatalObject);
			}
		}

		protected void SetSelected(int idNatal)
		{
			// Used after insert and save. An id that is not found is ignored, and the controls are
			// not refilled.
			var current = natals.FirstOrDefault(n => n.IdNatal == idNatal);
			if (current != null)
			{
				NatalObject = current;
				int idx = natals.IndexOf(NatalObject);
				lv.SetItemChecked(idx, true);
				lv.SetSelection(idx);
				if (adapter != null)
					adapter.SetSelection(idx);
			}
		}

		private void SetSearchResult(Natal nat)
		{
			if (nat != null)
			{
				NatalObject = nat;
				IdSelected = nat.IdNatal;
				int idx = natals.IndexOf(NatalObject);
				// A search result from another catalog switches SelectedCatalog to the result's
				// catalog and reloads, so the record can be found in the list.
				if (idx < 0)
				{
					SelectedCatalog = StaticAstroData.Ndc.Catalogs.FirstOrDefault(f => f.IdCatalog == nat.CatalogId);
					LoadNatals();
					idx = natals.IndexOf(NatalObject);
				}
				lv.SetItemChecked(idx, true);
				lv.SetSelection(idx);
				if (adapter != null)
					adapter.SetSelection(idx);
				SetEditingData(NatalObject);
			}
		}

		// -- installation data for controls for a given Natal
		public void SetEditingData(Natal natal)
		{
			// Null means a blank entry filled with the current date, offset and city from
			// StaticAstroData.
			if (natal == null)
			{
				dt = StaticAstroData.CurrentDateTime;
				gmt = (float)StaticAstroData.CurrentGmt;
				city = StaticAstroData.CurrentCity;
				SelectSpinersItems();
				txtName.Text = txtNotes.Text = photoName = string.Empty;
			}
			else
			{
				dt = natal.DateTimeValue;
				txtName.Text = natal.Name;
				txtNotes.Text = natal.Notes;
				city = StaticAstroData.Gdc.ListCities.FirstOrDefault(c => c.IdCity == natal.CityId);
				SelectSpinersItems();
				// gmt is taken from the record after SelectSpinersItems, so the stored offset is
				// shown rather than the city's zone; startGmt then records it for DoRelocation.
				gmt = natal.GmtValue;
				photoName = natal.PhotoPath;
			}
			startGmt = gmt;
			placeChanged = false;
			SetGmtControls(gmt);
			tvDate.Text = dt.ToShortDateString();
			tvTime.Text = StaticAstroData.ToTimeString(dt);
			if (String.IsNullOrEmpty(photoName))
			{
				buttonSelectPhoto.Text = activity.GetString(Resource.String.SelectPhoto);
				imgNatalPhoto.Visibility = ViewStates.Gone;
			}
			else
			{
				// Photo names are relative to NatalAdapter.PhotoFolder. A missing file clears
				// photoName, so the next save drops the reference.
				File nativeFile = new File(System.IO.Path.Combine(NatalAdapter.PhotoFolder, photoName));
				if (nativeFile.Exists())
				{
					buttonSelectPhoto.Text = activity.GetString(Resource.String.DeletePhoto);
					imgNatalPhoto.SetImageURI(AUri.FromFile(nativeFile));
					imgNatalPhoto.Visibility = ViewStates.Visible;
					nativeFile.Dispose();
				}
				else
				{
					buttonSelectPhoto.Text = activity.GetString(Resource.String.SelectPhoto);
					imgNatalPhoto.Visibility = ViewStates.Gone;
					photoName = String.Empty;
				}
			}
		}

		// -- add new Natal
		public void AddNatal()
		{
			// A name is required. A missing city or catalog defaults to id 1.
			if (String.IsNullOrEmpty(txtName.Text))
			{
				Toast.MakeText(Activity, activity.GetString(Resource.String.EmptyNatalName), ToastLength.Short).Show();
				return;
			}
			int cityId = city != null ? city.IdCity : 1;
			int catalogId = SelectedCatalog != null ? SelectedCatalog.IdCatalog : 1;
			Natal nat = new Natal
			{
				Name = txtName.Text,
				DateTimeValue = dt,
				GmtValue = GetGmtValue(),
				CityId = cityId,
				Notes = txtNotes.Text,
				CatalogId = catalogId,
				PhotoPath = photoName
			};
			StaticAstroData.Ndc.InsertNatal(nat);
			LoadNatals();
			// After the reload the new record is selected by its IdNatal; if that id is not found,
			// the previous selection stays.
			SetSelected(nat.IdNatal);
		}

		public void SaveNatal()
		{
			if (String.IsNullOrEmpty(txtName.Text))
			{
				Toast.MakeText(Activity, activity.GetString(Resource.String.EmptyNatalName), ToastLength.Short).Show();
				return;
			}
			if (NatalObject != null)
			{
				SaveNatalChanges();
				LoadNatals();
				SetSelected(NatalObject.IdNatal);
			}
			else
				StaticAstroData.ShowMessage(Activity, Activity.GetText(Resource.String.NatalNotSelected), false);
		}

		// -- save in a database of change Natal
		// -- сохранение в базе данных изменений в Натал
		public void SaveNatalChanges()
		{
			int cityId = city != null ? city.IdCity : 1;
			// flagUpd records whether the name changed and is passed to UpdateNatal. An empty name
			// keeps the stored name, while the other fields are overwritten from the controls.
			bool flagUpd = !String.Equals(NatalObject.Name, txtName.Text);
			if (!String.IsNullOrEmpty(txtName.Text))
				NatalObject.Name = txtName.Text;
			NatalObject.DateTimeValue = dt;
			NatalObject.GmtValue = GetGmtValue();
			NatalObject.CityId = cityId;
			NatalObject.Notes = txtNotes.Text;
			NatalObject.PhotoPath = photoName;
			StaticAstroData.Ndc.UpdateNatal(NatalObject, flagUpd);
		}

		public void SearchNatal()
		{
			new SearchNatalDialog(SetSearchResult).Show(FragmentManager, "dialog_fragment");
		}

		public void TransitToNatal()
		{
			SetEditingData(null);
		}

		public void CutNatal()
		{
			// Marks the selected record to be moved; InsertNatal moves it into the catalog shown
			// here.
			cutNatalId = IdSelected;
		}

		public bool InsertNatal()
		{
			// The move happens only if the marked record exists and belongs to another catalog. It
			// is then stored as chart 1 or chart 2 according to NatalNumber, and the mark is
			// cleared. Otherwise the method returns false and keeps the mark.
			if (cutNatalId > 0)
			{
				var natal = StaticAstroData.Ndc.Natals.FirstOrDefault(f => f.IdNatal == cutNatalId);
				if (natal != null)
					if (SelectedCatalog != null)
						if (natal.CatalogId != SelectedCatalog.IdCatalog)
						{
							natal.CatalogId = SelectedCatalog.IdCatalog;
							StaticAstroData.Ndc.UpdateNatal(natal, false);
							if (NatalNumber == 1)
								StaticAstroData.SetNatal1(natal);
							else StaticAstroData.SetNatal2(natal);
							cutNatalId = 0;
							return true;
						}
			}
			return false;
		}

		public bool IsDataSaved()
		{
			// When no record is selected, the data counts as saved. Otherwise only the name,
			// date-time, city and whole hours of the offset are compared, so 3.5 against 3.0
			// counts as saved. GetGmtValue also overwrites gmt.
			if (NatalObject == null)
				return true;
			if ((!String.IsNullOrEmpty(txtName.Text) && !String.Equals(txtName.Text, NatalObject.Name))
				|| dt != NatalObject.DateTimeValue
				|| (city != null && city.IdCity != NatalObject.CityId)
				|| (int)GetGmtValue() != (int)NatalObject.GmtValue)
				return false;
			else
				return true;
		}
		#endregion
	}
}
