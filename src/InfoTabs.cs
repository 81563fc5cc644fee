/*
 * Builds the information tab screen, with a different tab set for tablets and for phones and a tab
 * count used to check the remembered tab index. The selected tab index and a shown-once flag are
 * static, so they outlast this activity instance. OnBackPressed stores the current tab so the next
 * InfoTabs opens on it.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using static AstrologicalChartsPro.StaticAstroData;

namespace AstrologicalChartsPro
{
	/// <summary>
	/// With orientation and screen-layout changes declared, Android does not recreate the activity
	/// on rotation, so the tabs are not rebuilt.
	/// </summary>
	[Activity(ConfigurationChanges = ConfigChanges.ScreenLayout | ConfigChanges.Orientation)]
	public class InfoTabs : MyTabActivityText
	{
        protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

            int tabsCount;
            int tagColorInfoZod;
            int tagColorInfoHouse;
            int tagColorInfoAspect;
            
            // Each variable holds a tab background drawable; light mode uses the variants ending
            // in _w.
            if (IsDarkMode)
            {
                tagColorInfoZod = Resource.Drawable.tab_color_aspect;
                tagColorInfoHouse = Resource.Drawable.tab_color_house;
                tagColorInfoAspect = Resource.Drawable.tab_color_info;
            }
            else
            {
                tagColorInfoZod = Resource.Drawable.tab_color_aspect_w;
                tagColorInfoHouse = Resource.Drawable.tab_color_house_w;
                tagColorInfoAspect = Resource.Drawable.tab_color_info_w;
            }
			// On tablets tabsCount equals the number of tabs created. With IsDualChart14 that is
			// info, dignities, aspects, aspectarium and house lords (5); otherwise there is no
			// house-lord tab (4).
			if (IsTablet)
			{

                if (IsDualChart14)
                {
                    tabsCount = 5;
                    CreateTab(new ObjectsInfoTabletFragment(), GetString(Resource.String.act_info), tagColorInfoAspect);
                }
                else
                {
                    tabsCount = 4;
                    // Without IsDualChart14 the first tablet tab is titled with the chart's GMT
                    // date instead of the info string.
                    CreateTab(new ObjectsInfoTablet0Fragment(), "Gmt=" + Eph.DateId.ToString(), tagColorInfoAspect);
                }

                CreateTab(new DignitiesTableFragment(this, false), GetString(Resource.String.tethra_tab), tagColorInfoZod);
				CreateTab(new AspectInfoFragment(), GetString(Resource.String.all_aspect_tab), Resource.Drawable.tab_main_yelow);
                CreateTab(new TableAspectsTabletFragment(), GetString(Resource.String.aspectarium_tab), tagColorInfoZod);
                if (IsDualChart14)
                {
                    CreateTab(new HouseLordInfoFragment(), GetString(Resource.String.houselord_tab), tagColorInfoHouse);
                }
			}
			else //!IsTablet
			{
                CreateTab(new ObjectsInfoFragment(), GetString(Resource.String.act_info), tagColorInfoAspect);
                if (IsDualChart14)
                {
                    CreateTab(new ObjectsInfoFragment2(), GetString(Resource.String.act_info) + " 2", Resource.Drawable.tab_main_house5_2);
                }
                // The phone layout always has 6 tabs: the second info tab comes second with
                // IsDualChart14 and last otherwise.
                tabsCount = 6;
                CreateTab(new DignitiesTableFragment(this, false), GetString(Resource.String.tethra_tab), tagColorInfoZod);
				
				CreateTab(new AspectInfoFragment(), GetString(Resource.String.all_aspect_tab), Resource.Drawable.tab_main_yelow);

                // Phones with IsFablet set get the tablet aspectarium fragment.
                if (IsFablet)
                {
                    CreateTab(new TableAspectsTabletFragment(), GetString(Resource.String.aspectarium_tab), tagColorInfoZod);
                }
                else
				{
                    CreateTab(new TableAspectsFragment(), GetString(Resource.String.aspectarium_tab), tagColorInfoZod);
                }

                CreateTab(new HouseLordInfoFragment(), GetString(Resource.String.houselord_tab), tagColorInfoHouse);

                if (!IsDualChart && ChartTypes < 14)
                {
                    CreateTab(new ObjectsInfoFragment2(), GetString(Resource.String.act_info), tagColorInfoAspect);
                }
            }

			// Index 0 is not selected explicitly here. Indexes at or past the tab count, such as
			// one saved under a layout with more tabs, are ignored.
			if (tabNumber > 0 && tabNumber < tabsCount)
			{
				SetTabSelected(tabNumber);
			}

            // Because showNote is static, the note appears only once per process, however many
            // times the screen is opened.
            if (IsDualChart014 && !showNote)
            {
                showNote = true;
                ShowMessage(this, GetString(Resource.String.message_info_ak), true);
            }
        }

		public override void OnBackPressed()
		{
			// IndexOf returns -1 if the fragment is not in the list, and the range check in
			// OnCreate then skips the selection.
			if (selectedFragment != null)
			{
				tabNumber = _fragments.IndexOf(selectedFragment);
			}

			base.OnBackPressed();
		}

		static int tabNumber = 0;
		static bool showNote;
	}
}
