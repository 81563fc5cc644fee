/*
 * Lets the user view and change chart settings: house system, aspects, orbs, zodiac type and
 * start, polar latitude, terms, degree display, search engine and language. The static constructor
 * builds two name lists whose positions are the stored setting values. OnCreate binds each widget
 * and shows the current value, and Save, run from OnBackPressed, writes the selected positions
 * back to the static settings and to SettingsDataContext. Changing the language checkbox ends the
 * process after saving.
 */
using Android.App;
using Android.Content.PM;
using static AstrologicalChartsPro.StaticAstroData;
using Android.Widget;
using Android.OS;
using Java.Lang;
using Java.IO;
using Android.Views;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsPro
{
	[Activity(ConfigurationChanges = ConfigChanges.ScreenLayout | ConfigChanges.Orientation)]
	public class MainSettingsActivity : ThemeActivity
	{
        /// <summary>
        /// Position 0 is "Asc", followed by the zodiac symbols in Zodiac.zodiacs order. The
        /// selected position is stored under "FromOvna".
        /// </summary>
        static List<string> zodList = new List<string> { "Asc" };
        static List<string> houseList;

        /// <summary>
        /// Runs once on first use of the class and reads strings through Application.Context, so
        /// the names use the language active at that moment.
        /// </summary>
        static MainSettingsActivity()
        {
            zodList.AddRange(Zodiac.zodiacs.Select(s => s.Symvol));

            // List order is the house-system number: spinner positions are saved as "HouseSystem",
            // and GetHouseSystemName indexes this list by the integer house key. The fixed systems
            // come first, then one entry per Planets10 planet.
            houseList = new List<string>
            {
                Application.Context.GetString(Resource.String.houseRaman),
                Application.Context.GetString(Resource.String.houseRegiomontanus),
                Application.Context.GetString(Resource.String.houseCarter),
                Application.Context.GetString(Resource.String.houseKoch),
                Application.Context.GetString(Resource.String.housePorphiry),
                Application.Context.GetString(Resource.String.houseMorinus),
                Application.Context.GetString(Resource.String.houseMeridianAlcabitus),
                Application.Context.GetString(Resource.String.houseAlcabitus),
                Application.Context.GetString(Resource.String.housePlacidusEqual),
                Application.Context.GetString(Resource.String.houseAlcabitusEqual),
                Application.Context.GetString(Resource.String.houseCampanusEqual)
            };
            string planetS = Application.Context.GetString(Resource.String.planetS);
            foreach (var item in SkyInstance.Planets10)
            {
                houseList.Add(planetS + Cities.Space + item.SkyInstanceName);
            }
        }

        public static string GetHouseSystemName()
        {
            // A house key outside the list's range throws ArgumentOutOfRangeException.
            return houseList[(int)Hb.Key];
        }

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetContentView(Resource.Layout.main_set);

			spHouses = FindViewById<Spinner>(Resource.Id.spinnerHouse);
			spShowAsp = FindViewById<Spinner>(Resource.Id.spinnerShowAsp);
			spAspBetween = FindViewById<Spinner>(Resource.Id.spinnerAspBetween);

            spLat = FindViewById<Spinner>(Resource.Id.spinnerLat);
			spZod = FindViewById<Spinner>(Resource.Id.spinnerZod);
            spSearch = FindViewById<Spinner>(Resource.Id.spinnerSearch);

            rbGeo = FindViewById<RadioButton>(Resource.Id.radioButtonGeo);
            rbHelio = FindViewById<RadioButton>(Resource.Id.radioButtonHelio);
            chbInZod = FindViewById<CheckBox>(Resource.Id.checkBoxInZod);
			chbByClock = FindViewById<CheckBox>(Resource.Id.checkBoxClock);
            chbLangRus = FindViewById<CheckBox>(Resource.Id.checkBoxLanguage);

            sbFatAspOrb = FindViewById<SeekBar>(Resource.Id.seekBarFatAspOrb);
			sbHideAspAft = FindViewById<SeekBar>(Resource.Id.seekBarHideAspAft);

            tvFatAspOrb = FindViewById<TextView>(Resource.Id.textViewFatAspOrb);
            tvHideAspAft = FindViewById<TextView>(Resource.Id.textViewHideAspAft);

			spTerms = FindViewById<Spinner>(Resource.Id.spinnerTerms);
            spDegrees = FindViewById<Spinner>(Resource.Id.spinnerDegrees);

            spZodStart = FindViewById<Spinner>(Resource.Id.spinnerZodStart);

			//insert data to spinners

            spZodStart.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, zodList);

            // The selection is the stored house-system number, which works because it is also the
            // list position.
            spHouses.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, houseList);
            spHouses.SetSelection((int)SettingsDataContext.Sdc["HouseSystem"]);

            spAspBetween.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, new List<string> { 
                GetString(Resource.String.aspect_between_combined),
                GetString(Resource.String.aspect_between_premium),
                GetString(Resource.String.aspect_main),
                GetString(Resource.String.aspect_all)
            });
            spAspBetween.SetSelection(Aspect.AspectsBetween);
			spShowAsp.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, new List<string> { 
                GetString(Resource.String.aspect_all),
                GetString(Resource.String.aspect_all_plus_little),
                GetString(Resource.String.aspect_ptolemaic_plus_half),
                GetString(Resource.String.aspect_ptolemaic)
            });
			spShowAsp.SetSelection(Aspect.ShowAspects);

            spHouses.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, houseList);
            spHouses.SetSelection((int)SettingsDataContext.Sdc["HouseSystem"]);
            spLat.Adapter = new PolarLatAdapter(this);
            // The polar spinner lists 60° to 67°, so latitude 64 becomes position 4.
            spLat.SetSelection(PolarLat - 60);

			spZod.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, new List<string> { 
                GetString(Resource.String.zod_Tropical),
                GetString(Resource.String.zod_Labiri),
                GetString(Resource.String.zod_Fagan),
                GetString(Resource.String.zod_Dragonical) 
            });
			// The entries follow the ZodTypes numbering: tropical, then the two sidereal options,
			// then draconic.
			spZod.SetSelection(AstroDataContext.ZodTypes);

            // The position is stored as "SearchEng" and handed to SetSearchUrl in Save.
            spSearch.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, new List<string> { "Google", "Яндекс", "Bing" });
            spSearch.SetSelection((int)SettingsDataContext.Sdc["SearchEng"]);

            chbInZod.Checked = Aspect.InZnak;
			if (AstroDataContext.IsHelioCentr)
			{
				rbHelio.Checked = true;
			}
			else
			{
				rbGeo.Checked = true;
			}

			// Both bars run from 0 to 19 and each step is 5 percent, giving 0 to 95. A stored 37
			// gives progress 7 by integer division and is saved back as 35.
			sbFatAspOrb.Max = sbHideAspAft.Max = 19;
            strFatAspOrb = GetString(Resource.String.set_fat_asp);
			strHideAspAft = GetString(Resource.String.set_hide_aspects);
			// The handler is attached before Progress is set, so the initial value fills the
			// label. If the stored value gives progress 0, no change event fires and the layout
			// text stays.
			sbFatAspOrb.ProgressChanged += (sender, e) =>
			{
				// Every "%" in the template becomes the number followed by "%"; progress 4 gives
				// "20%".
				tvFatAspOrb.Text = strFatAspOrb.Replace("%", string.Concat(5 * e.Progress, "%"));
			};
			sbFatAspOrb.Progress = Aspect.FatAspects / 5;
			sbHideAspAft.ProgressChanged += (sender, e) =>
			{
				tvHideAspAft.Text = strHideAspAft.Replace("%", string.Concat(5 * e.Progress, "%"));
			};
			sbHideAspAft.Progress = Aspect.HideAspectAfter / 5;
			spZodStart.SetSelection(System.Convert.ToInt32(SettingsDataContext.Sdc["FromOvna"]));
            chbByClock.Checked = System.Convert.ToBoolean(SettingsDataContext.Sdc["ByClock"]);

            spTerms.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, new List<string> { GetString(Resource.String.terms_old), GetString(Resource.String.terms_holden), GetString(Resource.String.terms_ptolemy) });
            spTerms.SetSelection(Term.TermNumber);

            // Tablets hide the degree spinner, and Save checks that visibility to leave DegreeSize
            // and IsFablet unchanged.
            if (IsTablet)
			{
				spDegrees.Visibility = ViewStates.Gone;
			}
			else
			{
				spDegrees.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, new List<string> { GetString(Resource.String.set_10_10), GetString(Resource.String.set_15_5), GetString(Resource.String.set_15_15) });
				spDegrees.SetSelection(DegreeSize);
			}

            // The language checkbox is hidden when the Russian UI is already in use and was not
            // chosen through this setting, or when the culture name contains "ru" or "uk" (ordinal
            // substring match).
            if ((NamedInstance.IsRus && !SettingsDataContext.IsLanguageChanged()) ||
                CultureInfo.CurrentCulture.Name.IndexOf("ru", System.StringComparison.Ordinal) > -1 ||
                CultureInfo.CurrentCulture.Name.IndexOf("uk", System.StringComparison.Ordinal) > -1)
            {
                chbLangRus.Visibility = ViewStates.Gone;
            }
            else
            {
                if (SettingsDataContext.IsLanguageChanged())
                {
                    chbLangRus.Checked = System.Convert.ToBoolean(SettingsDataContext.Sdc["LangRus"]);
                }
                // The initial state is kept so Save can tell whether the user toggled the box.
                langRusCheck = chbLangRus.Checked;
            }
        }

        /// <summary>
        /// Checkbox state when the screen opened; a mismatch at Save time triggers the restart.
        /// </summary>
        bool langRusCheck;

		public override void OnBackPressed()
		{
			Save();

			base.OnBackPressed();
		}

		public void Save()
		{
			// A null spinner means the views were never bound, and then nothing is saved.
			if (spHouses != null)
			{
				SettingsDataContext.SetInt("HouseSystem", spHouses.SelectedItemPosition);
                // The house system is applied right away from the new position, as well as stored.
                StaticAstroData.InitHouses(spHouses.SelectedItemPosition);

                Aspect.AspectsBetween = spAspBetween.SelectedItemPosition;
                SettingsDataContext.SetInt("AspectsBetween", spAspBetween.SelectedItemPosition);

                Aspect.ShowAspects = spShowAsp.SelectedItemPosition;
                SettingsDataContext.SetInt("Plus", spShowAsp.SelectedItemPosition);

                if (spDegrees.Visibility != ViewStates.Gone)
                {
                    DegreeSize = spDegrees.SelectedItemPosition;
                    SettingsDataContext.SetInt("DegreeShow", DegreeSize);

                    // Any degree option other than the first turns on IsFablet, which makes
                    // InfoTabs use the tablet aspectarium on phones.
                    IsFablet = DegreeSize > 0;
                }

				Aspect.InZnak = chbInZod.Checked;
				SettingsDataContext.SetBool("InZnak", chbInZod.Checked);

				Aspect.FatAspects = 5 * sbFatAspOrb.Progress;
				// The fat-aspect percentage is stored under the key "Term", the aspect list choice
				// under "Plus" and the hide threshold under "Minus". Reading code must use the
				// same keys.
				SettingsDataContext.SetInt("Term", Aspect.FatAspects);
				Aspect.SetFatAspValue();

				Aspect.HideAspectAfter = 5 * sbHideAspAft.Progress;
				SettingsDataContext.SetInt("Minus", Aspect.HideAspectAfter);
				Aspect.SetHideAspAftValue();

				SettingsDataContext.SetInt("FromOvna", spZodStart.SelectedItemPosition);
				SettingsDataContext.SetBool("ByClock", chbByClock.Checked);


                // This reverses the mapping in OnCreate: positions 0 to 7 become latitudes 60 to
                // 67.
                PolarLat = spLat.SelectedItemPosition + 60;

                StaticAstroData.SetSearchUrl(spSearch.SelectedItemPosition, true);

				// In heliocentric mode, positions 0 and 3 both give tropical, 1 gives
				// SetSiderialLah and 2 gives SetSiderialFag.
				if (rbHelio.Checked)
				{
					Adc.SetHeliocentric();
					if (spZod.SelectedItemPosition == 0)
					{
						Adc.SetTropical();
					}
					else if (spZod.SelectedItemPosition == 3)
					{
						Adc.SetTropical();
					}
					else if (spZod.SelectedItemPosition == 1)
					{
						Adc.SetSiderialLah();
					}
					else
					{
						Adc.SetSiderialFag();
					}
				}

				// In geocentric mode, 0 gives tropical, 1 SetSiderialLah, 2 SetSiderialFag and 3
				// draconic.
				if (rbGeo.Checked)
				{
					Adc.SetGeocentic();
					if (spZod.SelectedItemPosition > 0)
					{
						if (spZod.SelectedItemPosition == 1)
						{
							Adc.SetSiderialLah();
						}
						else if (spZod.SelectedItemPosition == 2)
						{
							Adc.SetSiderialFag();
						}
						else
						{
							Adc.SetDragonical();
						}
					}
					else
					{
						Adc.SetTropical();
					}
				}
				Term.TermNumber = spTerms.SelectedItemPosition;
				SettingsDataContext.SetInt("GrebCherva", Term.TermNumber);

                // The language is saved only when the box is shown and was toggled. All activities
                // then finish and the process is killed, so the next launch reads the new value.
                if (chbLangRus.Visibility != ViewStates.Gone && langRusCheck != chbLangRus.Checked)
                {
                    SettingsDataContext.SetBool("LangRus", chbLangRus.Checked);

                    FinishAffinity();
                    Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                }
            }
		}

        Spinner spHouses;// All house Sistem
		Spinner spLat;
		Spinner spZod;
        Spinner spSearch;

		Spinner spShowAsp;
        Spinner spAspBetween;

        Spinner spTerms;
        Spinner spDegrees;
        Spinner spZodStart;

        RadioButton rbGeo;
		RadioButton rbHelio;
        CheckBox chbInZod;
		CheckBox chbByClock;
        CheckBox chbLangRus;

		SeekBar sbFatAspOrb;
		SeekBar sbHideAspAft;

        TextView tvFatAspOrb;
        TextView tvHideAspAft;

        string strFatAspOrb;
        string strHideAspAft;
    }
}
