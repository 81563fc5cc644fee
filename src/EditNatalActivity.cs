/*
 * Android screen that creates or edits a natal record: name, notes, local date and time,
 * birthplace, GMT offset and an optional photo. OnCreate reads the record id, slot number and
 * catalog from the intent, loads the record or falls back to the current defaults in
 * StaticAstroData, fills the controls and then attaches change handlers. Date, time and place
 * changes all go through UpdateGmt, which recomputes the offset from the city's time zone for the
 * edited date and shows it in the sign radio buttons and the hour and minute spinners. SaveNatal
 * reads the offset back from those controls and stores the record in slot 1 or 2. A city created
 * in EditCityActivity arrives in OnStart through its static NewCity field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Java.IO;

namespace AstrologicalChartsPro
{
    [Activity()]
    public class EditNatalActivity : ThemeActivity, DatePickerDialog.IOnDateSetListener, ISetTime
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

        /// <summary>
        /// Stays null while a new record is being created; SaveNatal then builds and inserts one,
        /// otherwise it updates this instance in place.
        /// </summary>
        private Natal natal;
        
        private Countries country;
        private IEnumerable<Cities> cities;
        private Cities city;
        private TimeZones timeZone;
        
        /// <summary>
        /// Local date and time being edited; the text views, both pickers and UpdateGmt all read
        /// from and write to this single value.
        /// </summary>
        private DateTime dt;
        /// <summary>
        /// Chooses the slot the saved record is put into: 1 goes to SetNatal1, any other value to
        /// SetNatal2.
        /// </summary>
        private int natalNumber;
        private int idCatalog;
        
        /// <summary>
        /// Set whenever a different city is applied and cleared by DoRelocation, so relocation only
        /// acts after the place actually changed.
        /// </summary>
        private bool placeChanged;
        /// <summary>
        /// Taken from whether the freshly inflated time field is empty, before code fills it, and
        /// passed on to every SelectCityDialog.
        /// </summary>
        private bool portret;

        private float gmt;
        /// <summary>
        /// Offset in hours that the shown time is expressed in; DoRelocation shifts the time from
        /// this offset to gmt and then makes it the new baseline.
        /// </summary>
        private float startGmt;

        /// <summary>
        /// Values 0–59 for minutes and 0–14 for hours; because both start at 0, a spinner position
        /// equals its value.
        /// </summary>
        private static List<int> list60 = new List<int>();
        private static List<int> list15 = new List<int>();

        /// <summary>
        /// Rebuilt whenever the country changes; stays null until a city with a known country is
        /// applied, and then touching the city spinner opens nothing.
        /// </summary>
        private SelectCityDialog dialogSelectCity;
        /// <summary>
        /// File name relative to NatalAdapter.PhotoFolder; null or empty means no photo, which also
        /// decides what the photo button does.
        /// </summary>
        private string photoName;

        static EditNatalActivity()
        {
            for (int i = 0; i < 60; i++)
            {
                list60.Add(i);
            }

            for (int i = 0; i < 15; i++)
            {
                list15.Add(i);
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.editNatal);

            Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);

            // An id of 0, the default, means a new record is being created.
            var id = Intent.GetIntExtra("IdNatal", 0);
            natalNumber = Intent.GetIntExtra("NatalNumber", 1);
            idCatalog = Intent.GetIntExtra("IdCatalog", 1);

            // The date and time fields are editable, so typed text is handled by the TextChanged
            // handlers attached further down.
            tvDate = FindViewById<EditText>(Resource.Id.tvDate);
            tvTime = FindViewById<EditText>(Resource.Id.tvTime);

            txtName = FindViewById<EditText>(Resource.Id.txtName);
            txtNotes = FindViewById<EditText>(Resource.Id.txtNotes);

            spHours = FindViewById<Spinner>(Resource.Id.spHours);
            spMinutes = FindViewById<Spinner>(Resource.Id.spMinutes);

            spCountry = FindViewById<Spinner>(Resource.Id.spCountry);
            spCity = FindViewById<Spinner>(Resource.Id.spCity);

            rbPlus = FindViewById<RadioButton>(Resource.Id.rbPlus);
            rbMinus = FindViewById<RadioButton>(Resource.Id.rbMinus);

            // Must run before the time text is assigned below, otherwise it would always be false.
            portret = String.IsNullOrEmpty(tvTime.Text);

            var buttonSave = FindViewById<Button>(Resource.Id.buttonSave);
            buttonSave.Click += (object sender, EventArgs e) =>
                {
                    SaveNatal();
                };

            var buttonCancel = FindViewById<Button>(Resource.Id.buttonCancel);
            buttonCancel.Click += (object sender, EventArgs e) =>
                {
                    OnBackPressed();
                };

            var buttonRelocation = FindViewById<Button>(Resource.Id.buttonRelocation);
            buttonRelocation.Click += (object sender, EventArgs e) =>
                {
                    DoRelocation();
                };

            imgNatalPhoto = FindViewById<ImageView>(Resource.Id.imgNatalPhoto);

            buttonSelectPhoto = FindViewById<Button>(Resource.Id.buttonSelectPhoto);
            buttonSelectPhoto.Click += (object sender, EventArgs e) =>
                {
                    // The same button either picks a photo or, when one is set, clears the
                    // reference; the stored file is left on disk.
                    if (string.IsNullOrEmpty(photoName))
                    {
                        // Replaces the activity's Intent property; the extras needed from the
                        // launching intent were already copied into fields above.
                        Intent = new Intent();
                        Intent.SetType("image/*");
                        Intent.SetAction(Intent.ActionGetContent);
                        // Request code 0; OnActivityResult only checks the result code, not this
                        // value.
                        StartActivityForResult(Intent.CreateChooser(Intent, GetString(Resource.String.SelectPicture)), 0);
                    }
                    else
                    {
                        photoName = string.Empty;
                        buttonSelectPhoto.Text = GetString(Resource.String.SelectPicture);
                        imgNatalPhoto.Visibility = ViewStates.Gone;
                        imgNatalPhoto.SetImageResource(Resource.Drawable.ic_cat);
                    }
                };

            spHours.Adapter = new NumericAdapter(this, list15);
            spMinutes.Adapter = new Numeric00Adapter(this, list60);

            spCountry.Adapter = new ArrayAdapter<Countries>(this, Android.Resource.Layout.SimpleSpinnerDropDownItem, StaticAstroData.Gdc.ListCountries);

            if (id > 0)
            {
                // If no record has this id, natal stays null and the screen behaves exactly as for
                // a new record.
                natal = StaticAstroData.Ndc.Natals.FirstOrDefault(n => n.IdNatal == id);
            }

            if (natal == null)
            {
                dt = StaticAstroData.CurrentDateTime;
                gmt = (float)StaticAstroData.CurrentGmt;
                city = StaticAstroData.CurrentCity;

                SelectSpinersItems();

                txtNotes.Text = String.Empty;
            }
            else
            {
                dt = natal.DateTimeValue;

                txtName.Text = natal.Name;
                txtNotes.Text = natal.Notes;

                // If the stored city id is not found, city is null and SelectSpinersItems leaves
                // the place controls untouched.
                city = StaticAstroData.Gdc.ListCities.FirstOrDefault(c => c.IdCity == natal.CityId);

                SelectSpinersItems();

                // The stored offset is used as is rather than recomputed, since SelectSpinersItems
                // only looks up the time zone and does not call UpdateGmt.
                gmt = (float)natal.GmtValue;

                photoName = natal.PhotoPath;
            }

            // Baseline for DoRelocation: the offset the loaded or default time was entered in.
            startGmt = (float)gmt;

            if (string.IsNullOrEmpty(photoName))
            {
                buttonSelectPhoto.Text = GetString(Resource.String.SelectPicture);
                imgNatalPhoto.Visibility = ViewStates.Gone;
            }
            else
            {
                // A photo whose file no longer exists is dropped from photoName, so the next save
                // stores an empty path.
                var file = new Java.IO.File(System.IO.Path.Combine(NatalAdapter.PhotoFolder, photoName));

                if (file.Exists())
                {
                    buttonSelectPhoto.Text = GetString(Resource.String.ViewPicture);
                    imgNatalPhoto.SetImageURI(Android.Net.Uri.FromFile(file));
                    imgNatalPhoto.Visibility = ViewStates.Visible;
                    file.Dispose();
                }
                else
                {
                    buttonSelectPhoto.Text = GetString(Resource.String.SelectPicture);
                    imgNatalPhoto.Visibility = ViewStates.Gone;
                    photoName = string.Empty;
                }
            }
            
            // Filled before the handlers are attached, so none of these initial assignments
            // triggers UpdateGmt.
            SetGmtControls(gmt);

            tvDate.Text = dt.ToShortDateString();
            tvTime.Text = StaticAstroData.ToTimeString(dt);

            tvDate.TextChanged += tvDate_TextChanged;
            tvTime.TextChanged += tvTime_TextChanged;
            
            // spCountry_ItemSelected ignores a selection of the country already set, which covers
            // the selection made by SelectSpinersItems above.
            spCountry.ItemSelected += spCountry_ItemSelected;
            // The city spinner acts as a button: a touch-up opens the search dialog instead of a
            // dropdown list.
            spCity.Touch += spCity_Touch;

            buttonDate = FindViewById<ImageButton>(Resource.Id.buttonDate);
            buttonDate.Click += (object sender, EventArgs e) =>
                {
                    // The activity itself is the listener, so the chosen date arrives in OnDateSet
                    // and the chosen time in SetTime.
                    new DatePickerDialogFragment(this, dt, this).Show(FragmentManager, "dialog_fragment");
                };

            buttonTime = FindViewById<ImageButton>(Resource.Id.buttonTime);
            buttonTime.Click += (object sender, EventArgs e) =>
                {
                    new TimePickerDialogFragment(this, dt, this).Show(FragmentManager, "dialog_fragment");
                };

            if (StaticAstroData.IsDarkMode)
            {
                buttonDate.SetImageResource(Resource.Drawable.DatePicker_Dark);
                buttonTime.SetImageResource(Resource.Drawable.TimePicker_Dark);
                
                // GetDrawable(int) on the activity needs API level 21 or later, hence the check
                // against 20.
                if ((int)Build.VERSION.SdkInt > 20)
                {
                    buttonSave.SetCompoundDrawablesRelativeWithIntrinsicBounds(GetDrawable(Resource.Drawable.Save_Dark), null, null, null);
                    buttonCancel.SetCompoundDrawablesRelativeWithIntrinsicBounds(GetDrawable(Resource.Drawable.Cancel_Dark), null, null, null);
                }
            }
        }

        protected override void OnStart()
        {
            // A city saved in EditCityActivity is applied once here and then cleared, so returning
            // to this screen again does not reapply it.
            if (EditCityActivity.NewCity != null)
            {
                city = EditCityActivity.NewCity;
                
                SelectSpinersItems();
                UpdateGmt();
                
                placeChanged = true;
                
                EditCityActivity.NewCity = null;
            }
            
            base.OnStart();
        }

        private void DoRelocation()
        {
            if (placeChanged)
            {
                // Example: entered at 10:00 with startGmt 3 and new gmt 5 gives 10 - 3 + 5 =
                // 12:00. The text handlers see text equal to dt and do nothing.
                dt = dt.AddHours(-startGmt).AddHours(gmt);

                tvDate.Text = dt.ToShortDateString();
                tvTime.Text = StaticAstroData.ToTimeString(dt);

                startGmt = gmt;

                placeChanged = false;
            }
            else
            {
                Toast.MakeText(this, GetString(Resource.String.PlaceIsUnchanged), ToastLength.Short).Show();
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode == Result.Ok)
            {
                // The name comes from the content URI's last segment with ':', '/' and '\' turned
                // into '_', so picking the same source again reuses the saved file instead of
                // decoding it again.
                var fileName = data.Data.LastPathSegment.Replace(':', '_').Replace('/', '_').Replace('\\', '_') + ".png";

                var file = new Java.IO.File(System.IO.Path.Combine(NatalAdapter.PhotoFolder, fileName));
                
                if (!file.Exists())
                {
                    var bitmap = MediaStore.Images.Media.GetBitmap(ContentResolver, data.Data);

                    // Only shrinks: the longer side is scaled to the ImageView's layout height,
                    // e.g. 3000x2000 with height 300 gives scale 10 and a 300x200 bitmap.
                    var maxSize = Math.Max(bitmap.Height, bitmap.Width);

                    if (maxSize > imgNatalPhoto.LayoutParameters.Height)
                    {
                        var scale = Convert.ToDouble(maxSize) / imgNatalPhoto.LayoutParameters.Height;

                        var buf = Bitmap.CreateScaledBitmap(bitmap, Convert.ToInt32(bitmap.Width / scale), Convert.ToInt32(bitmap.Height / scale), false);
                        bitmap.Dispose();
                        bitmap = buf;
                    }

                    file.CreateNewFile();

                    // The full PNG is encoded into memory first and then written to the file in
                    // one call.
                    using (var stream = new MemoryStream())
                    {
                        bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);

                        using (var fs = new FileOutputStream(file))
                        {
                            fs.Write(stream.ToArray());
                            fs.Flush();
                            fs.Close();
                        }
                    }

                    bitmap.Dispose();
                }
                
                // photoName and the button text change only if the file really exists, so a failed
                // write leaves the previous photo state.
                if (file.Exists())
                {
                    imgNatalPhoto.SetImageURI(Android.Net.Uri.FromFile(file));
                    imgNatalPhoto.Visibility = ViewStates.Visible;
                    photoName = fileName;
                    buttonSelectPhoto.Text = GetString(Resource.String.ViewPicture);
                }
                
                file.Dispose();
            }
        }

        private void spCity_Touch(object sender, View.TouchEventArgs e)
        {
            if (e.Event.ActionMasked == MotionEventActions.Up)
            {
                // The adapter holds just the chosen city, so the selection is kept at position 0.
                spCity.SetSelection(0);

                // WasShown keeps a second touch from showing the same dialog again while it is
                // open.
                if (dialogSelectCity != null && !dialogSelectCity.WasShown)
                {
                    dialogSelectCity.Show(FragmentManager, "dialog_fragment");
                }
            }
        }
        
        private void SelectSpinersItems()
        {
            if (city != null)
            {
                // The country is derived from the city; the spinner is moved to it and the
                // country's city list is loaded for the dialog.
                country = StaticAstroData.Gdc.ListCountries.FirstOrDefault(c => c.IdCountry == city.CountryId);
                
                if (country != null)
                {
                    spCountry.SetSelection(StaticAstroData.Gdc.ListCountries.IndexOf(country));

                    cities = StaticAstroData.Gdc.GetCities(country.IdCountry);

                    // The spinner only shows the current city; the full list for choosing lives in
                    // the dialog, which is given the city to preselect.
                    spCity.Adapter = new CityAdapter(this, new List<Cities> { city });

                    dialogSelectCity = new SelectCityDialog(this, cities.ToList(), SetCity, city, portret);
                }

                // Looked up even when the country is missing; UpdateGmt relies on this field and
                // is not called here.
                timeZone = StaticAstroData.Gdc.ListTimeZones.FirstOrDefault(t => t.IdTimeZone == city.TimeZoneId);
            }
        }
        
        private void SaveNatal()
        {
            // A name is required; with an empty name nothing is saved and the screen stays open.
            if (string.IsNullOrEmpty(txtName.Text))
            {
                Toast.MakeText(this, GetString(Resource.String.ErrorStringEmpty), ToastLength.Short).Show();
                return;
            }

            // Without a city the record falls back to city id 1.
            var cityId = (city != null) ? city.IdCity : 1;

            if (natal == null)
            {
                natal = new Natal()
                {
                    Name = txtName.Text,
                    DateTimeValue = dt,
                    GmtValue = GetGmtValue(),
                    CityId = cityId,
                    Notes = txtNotes.Text,
                    CatalogId = idCatalog,
                    PhotoPath = photoName
                };

                StaticAstroData.Ndc.InsertNatal(natal);
            }
            else
            {
                // Compared before the fields are overwritten so UpdateNatal learns whether the
                // name changed.
                var nameChanged = !string.Equals(natal.Name, txtName.Text);

                natal.Name = txtName.Text;
                natal.DateTimeValue = dt;
                // Read from the spinners and sign buttons, so an offset changed by hand in the
                // controls is what gets saved.
                natal.GmtValue = GetGmtValue();
                natal.CityId = cityId;
                natal.Notes = txtNotes.Text;
                natal.PhotoPath = photoName;

                StaticAstroData.Ndc.UpdateNatal(natal, nameChanged);
            }

            if (natalNumber == 1)
            {
                StaticAstroData.SetNatal1(natal);
            }
            else
            {
                StaticAstroData.SetNatal2(natal);
            }

            // Saving also closes the screen through the same path as Cancel.
            OnBackPressed();
        }
        
        public override void OnBackPressed()
        {
            // Clears any pending city so it cannot be applied to the next screen that reads it.
            EditCityActivity.NewCity = null;

            base.OnBackPressed();
        }

        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            // Only years 1800 to 2099 are accepted; other dates are ignored without a message.
            if (year >= 1800 && year < 2100)
            {
                // The picker's month is zero-based, hence +1; the existing time of day is kept.
                dt = new DateTime(year, monthOfYear + 1, dayOfMonth) + dt.TimeOfDay;

                tvDate.Text = dt.ToShortDateString();

                UpdateGmt();
            }
        }

        public void SetTime(TimeSpan ts)
        {
            // Keeps the date and replaces only the time of day, then recomputes the offset for the
            // new moment.
            dt = dt.Date + ts;

            tvTime.Text = StaticAstroData.ToTimeString(dt);

            UpdateGmt();
        }

        private void tvDate_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // Skips text that already matches dt, as when code sets it, and text that does not
            // parse in the current culture; out-of-range years leave dt unchanged.
            if (tvDate.Text != dt.ToShortDateString() && DateTime.TryParse(tvDate.Text, out DateTime dtTmp))
            {
                if (dtTmp.Year >= 1800 && dtTmp.Year < 2100)
                {
                    dt = dtTmp.Date + dt.TimeOfDay;
                    UpdateGmt();
                }
            }
        }

        private void tvTime_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // Only the time-of-day part of the parsed value is used; the date part of dt is kept.
            if (tvTime.Text != StaticAstroData.ToTimeString(dt) && DateTime.TryParse(tvTime.Text, out DateTime dtTmp))
            {
                dt = dt.Date + dtTmp.TimeOfDay;
                UpdateGmt();
            }
        }

        private void spCountry_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Position maps straight into ListCountries because that list is the adapter's data.
            var instance = StaticAstroData.Gdc.ListCountries.ElementAt(e.Position);
            if (country != null)
            {
                if (instance != null && instance.IdCountry != country.IdCountry)
                {
                    SetCountry(instance);
                }
            }
            else
            {
                // With no country set yet, position 0 is not acted on.
                if (e.Position > 0)
                {
                    SetCountry(instance);
                }
            }
        }

        private void SetCountry(Countries instance)
        {
            if (instance != null)
            {
                country = instance;

                cities = StaticAstroData.Gdc.GetCities(country.IdCountry);

                // Picks the country's first city; if the country has none, SetCity ignores the
                // null and the previous city stays.
                SetCity(cities.FirstOrDefault());

                // No city is passed for preselection because the choice was made by country only.
                dialogSelectCity = new SelectCityDialog(this, cities.ToList(), SetCity, null, portret);
            }
        }

        private void SetCity(Cities ct)
        {
            if (ct != null)
            {
                city = ct;

                // A fresh one-item adapter shows the new city in the spinner.
                spCity.Adapter = new CityAdapter(this, new List<Cities> { city });

                timeZone = StaticAstroData.Gdc.ListTimeZones.FirstOrDefault(t => t.IdTimeZone == city.TimeZoneId);

                UpdateGmt();
                
                // Marks the place as changed so DoRelocation will shift the time.
                placeChanged = true;
            }
        }

        private void UpdateGmt()
        {
            if (timeZone != null)
            {
                // The offset depends on the date as well as the zone, which is why every date and
                // time change calls this; without a time zone the controls keep their values.
                gmt = (float)StaticAstroData.Gdc.GetTimeZoneGmt(timeZone.IdTimeZone, dt);

                SetGmtControls(gmt);
            }
        }

        private void SetGmtControls(double gmt)
        {
            // A zero offset leaves the sign buttons as they were.
            if (gmt > 0)
            {
                rbPlus.Checked = true;
            }

            if (gmt < 0)
            {
                rbMinus.Checked = true;
            }

            // Example: -5.75 gives hours 5, minutes 45, with minus checked.
            var hours = (int)Math.Floor(Math.Abs(gmt));
            var min = (int)Math.Round((Math.Abs(gmt) - hours) * 60);

            // Rounding can give 60 minutes, e.g. 3.999 gives 3 and 59.94 rounded to 60, which
            // becomes 4 hours 0 minutes.
            if (min > 59)
            {
                hours++; min = 0;
            }

            spHours.SetSelection(hours);
            spMinutes.SetSelection(min);
        }

        private float GetGmtValue()
        {
            // Also overwrites the gmt field. Example: hour position 5, minute position 45 and
            // minus checked give -5.75.
            gmt = spHours.SelectedItemPosition + spMinutes.SelectedItemPosition / 60f;

            if (rbMinus.Checked)
            {
                gmt = -gmt;
            }

            return gmt;
        }
    }

    /// <summary>
    /// Spinner adapter over its own copy of the given cities, showing each city's name and LatLng
    /// text; the item id is the position.
    /// </summary>
    public class CityAdapter : BaseAdapter<Cities>
    {
        List<Cities> cities;
        Activity act;

        public CityAdapter(Activity context, IEnumerable<Cities> items) : base()
        {
            act = context;
            cities = items.ToList();
        }

        public List<Cities> Items
        {
            get
            {
                return cities;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Cities this[int position]
        {
            get
            {
                return cities[position];
            }
        }

        public override int Count
        {
            get
            {
                return cities.Count;
            }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var ct = cities[position];
            View view = convertView;
            if (view == null) // no view to re-use, create new
            {
                // Inflated with no parent, so the view is built without attaching it to the
                // spinner.
                view = act.LayoutInflater.Inflate(Resource.Layout.citySelectedItem, null);
            }

            view.FindViewById<TextView>(Resource.Id.titleCity).Text = ct.Name;
            view.FindViewById<TextView>(Resource.Id.subtitleCity).Text = ct.LatLng;

            return view;
        }
    }
}
