/*
 * Hosts five tab fragments for editing sign lords and planet states, plus a PredToBirthday
 * checkbox in the action bar that appears only on the two tabs backed by PlanetDualStateAdapter.
 * Fragments are kept in tab order, and selecting a tab swaps the matching fragment into the tab
 * container. Leaving through back or any menu item saves the checkbox; the two preset items first
 * overwrite IdLord and IdDesp on the first twelve signs. Screen size and orientation changes are
 * declared as handled, so rotation does not recreate the activity.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content.PM;

namespace AstrologicalChartsPro
{
	/// <summary>
	/// Tab lord and state activity.
	/// </summary>
	[Activity (ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]	
	public class TabLordAndStateActivity : ThemeActBarActivity
	{
		/// <summary>
		/// An index in this list must equal its tab's position; CreateTab appends to both lists in
		/// the same call, which keeps them aligned.
		/// </summary>
		private List<Fragment> _fragments = new List<Fragment>();
		private List<ActionBar.Tab> _tabs = new List<ActionBar.Tab>();
		private Fragment selectedFragment;
		private CheckBox chb;

		/// <summary>
		/// Ons the create.
		/// </summary>
		/// <param name="savedInstanceState">Saved instance state.</param>
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// Set up action bar.
			ActionBar.NavigationMode = ActionBarNavigationMode.Tabs;

			// Set up tabs.
			this.SetContentView (Resource.Layout.Tabs);
			var pred = (bool)SettingsDataContext.Sdc ["PredToBirthday"];
			this.chb = new CheckBox (this);
			this.chb.Text = this.GetString (Resource.String.predToBirthDay);
			this.chb.Checked = pred;
			this.ActionBar.Title = this.GetText (Resource.String.SelectLordTitle);
			this.ActionBar.SetDisplayOptions (ActionBarDisplayOptions.ShowCustom, ActionBarDisplayOptions.ShowCustom);
			this.ActionBar.SetCustomView (this.chb, new ActionBar.LayoutParams (GravityFlags.Left));
			// Stays hidden until a tab at position 1 or 2 is selected.
			this.chb.Visibility = ViewStates.Gone;

			// The first tab added becomes the selected tab, so the lord list is shown first.
			CreateTab(new LordSelectFragment(), this.GetString(Resource.String.selectRuler), 0);            
			CreateTab(new ObitelFragment (), this.GetString ( Resource.String.housestate), 0);            
			CreateTab(new IzgnanieFragment (), this.GetString(Resource.String.depression), 0);
			CreateTab(new ExaltationFragment (), this.GetString(Resource.String.exultnaces), 0);
			CreateTab(new PadenieFragment (), this.GetString(Resource.String.falls), 0);
		}

		/// <summary>
		/// Ons the back pressed.
		/// </summary>
		public override void OnBackPressed ()
		{
			// Both the stored setting and the adapter's static copy are updated, so adapters
			// created later see the new value without rereading settings.
			SettingsDataContext.SetBool ("PredToBirthday", this.chb.Checked);
			PlanetDualStateAdapter.IsDualZodObIz = this.chb.Checked;
			base.OnBackPressed ();
		}

		/// <summary>
		/// Creates the tab.
		/// </summary>
		/// <param name="fragment">Fragment.</param>
		/// <param name="labelText">Label text.</param>
		/// <param name="iconResourceId">Icon resource identifier.</param>
		private void CreateTab(Fragment fragment, string labelText, int iconResourceId = 0)
		{
			_fragments.Add(fragment);

			// Add tabs to action bar.
			ActionBar.Tab tab = ActionBar.NewTab()
				.SetText(labelText);

			if (iconResourceId > 0)
				tab.SetIcon(iconResourceId);
			
			tab.TabSelected += TabOnTabSelected;
			ActionBar.AddTab(tab);

			_tabs.Add(tab);
		}

		/// <summary>
		/// Tabs on clicked.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="tabEventArgs">Tab event arguments.</param>
		private void TabOnTabSelected(object sender, ActionBar.TabEventArgs tabEventArgs)
		{
			var tab = sender as ActionBar.Tab;
			// The tab's position picks the fragment, and the replace runs inside the transaction
			// the action bar supplies.
			selectedFragment = _fragments[tab.Position];
			tabEventArgs.FragmentTransaction.Replace(Resource.Id.tabFragment, selectedFragment);
			// Positions 1 and 2 are the ObitelFragment and IzgnanieFragment tabs; the title is
			// cleared there to leave room for the checkbox.
			if (tab.Position == 1 || tab.Position == 2) {
				this.ActionBar.Title = string.Empty;
				this.chb.Visibility = ViewStates.Visible;
			} else {
				this.chb.Visibility = ViewStates.Gone;
				this.ActionBar.Title = this.GetText (Resource.String.SelectLordTitle);
			}
		}

		/// <summary>
		/// Ons the create options menu.
		/// </summary>
		/// <returns>The create options menu.</returns>
		/// <param name="menu">Menu.</param>
		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			// Item ids 1 and 2 are the two cases handled in OnMenuItemSelected.
			menu.Add (0, 1, 1, this.GetString (Resource.String.lordTable));
			menu.Add (0, 2, 2, this.GetString (Resource.String.lordTable2));
			return base.OnCreateOptionsMenu (menu);
		}

		public override bool OnMenuItemSelected (int featureId, IMenuItem item)
		{
			switch (item.ItemId) {
			// The values are indexes into PlanetLordAdapter's spinner name lists: IdLord into
			// SkyInstance.ListLords and IdDesp into SkyInstance.Planets10, for signs 0 to 11.
			case 1:
				Zodiac.zodiacs [0].IdLord = 4;
				Zodiac.zodiacs [1].IdLord = 3;
				Zodiac.zodiacs [2].IdLord = 2;
				Zodiac.zodiacs [3].IdLord = 1;
				Zodiac.zodiacs [4].IdLord = 0;
				Zodiac.zodiacs [5].IdLord = 2;
				Zodiac.zodiacs [6].IdLord = 3;
				Zodiac.zodiacs [7].IdLord = 4;
				Zodiac.zodiacs [8].IdLord = 5;
				Zodiac.zodiacs [9].IdLord = 6;
				Zodiac.zodiacs [10].IdLord = 6;
				Zodiac.zodiacs [11].IdLord = 5;
				Zodiac.zodiacs [0].IdDesp = 3;
				Zodiac.zodiacs [1].IdDesp = 4;
				Zodiac.zodiacs [2].IdDesp = 5;
				Zodiac.zodiacs [3].IdDesp = 6;
				Zodiac.zodiacs [4].IdDesp = 6;
				Zodiac.zodiacs [5].IdDesp = 5;
				Zodiac.zodiacs [6].IdDesp = 4;
				Zodiac.zodiacs [7].IdDesp = 3;
				Zodiac.zodiacs [8].IdDesp = 2;
				Zodiac.zodiacs [9].IdDesp = 1;
				Zodiac.zodiacs [10].IdDesp = 0;
				Zodiac.zodiacs [11].IdDesp = 2;
				// Leaves through OnBackPressed, so the checkbox is saved after the table is
				// applied.
				this.OnBackPressed ();
				break;
			// Same as table 1 except IdLord of signs 7, 10 and 11 (9, 7, 8 instead of 4, 6, 5) and
			// IdDesp of signs 1, 4 and 5 (9, 7, 8 instead of 4, 6, 5).
			case 2:
				Zodiac.zodiacs [0].IdLord = 4;
				Zodiac.zodiacs [1].IdLord = 3;
				Zodiac.zodiacs [2].IdLord = 2;
				Zodiac.zodiacs [3].IdLord = 1;
				Zodiac.zodiacs [4].IdLord = 0;
				Zodiac.zodiacs [5].IdLord = 2;
				Zodiac.zodiacs [6].IdLord = 3;
				Zodiac.zodiacs [7].IdLord = 9;
				Zodiac.zodiacs [8].IdLord = 5;
				Zodiac.zodiacs [9].IdLord = 6;
				Zodiac.zodiacs [10].IdLord = 7;
				Zodiac.zodiacs [11].IdLord = 8;
				Zodiac.zodiacs [0].IdDesp = 3;
				Zodiac.zodiacs [1].IdDesp = 9;
				Zodiac.zodiacs [2].IdDesp = 5;
				Zodiac.zodiacs [3].IdDesp = 6;
				Zodiac.zodiacs [4].IdDesp = 7;
				Zodiac.zodiacs [5].IdDesp = 8;
				Zodiac.zodiacs [6].IdDesp = 4;
				Zodiac.zodiacs [7].IdDesp = 3;
				Zodiac.zodiacs [8].IdDesp = 2;
				Zodiac.zodiacs [9].IdDesp = 1;
				Zodiac.zodiacs [10].IdDesp = 0;
				Zodiac.zodiacs [11].IdDesp = 2;
				this.OnBackPressed ();
				break;
			// Any other item id also leaves through OnBackPressed without changing the tables.
			default:
				this.OnBackPressed ();
				break;
			}
			return base.OnMenuItemSelected (featureId, item);
		}
	}
}
