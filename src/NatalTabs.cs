/*
 * Tabbed activity that holds two natal-list fragments, one per chart slot, and dispatches menu
 * commands to the fragment in the visible tab. The light and dark subclasses set the icon, theme
 * and menu, and build both tabs in `OnCreate`. On every start after the first, both lists are
 * reloaded and reselected so edits made elsewhere appear. Saving or swapping writes the selections
 * to `StaticAstroData`. For a return chart it then recomputes cycle dates on a background worker
 * behind a progress dialog before going back.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using System.ComponentModel;

namespace AstrologicalChartsPro
{
	/// <summary>
	/// Orientation and screen-size changes are handled without recreating the activity, so the
	/// fragments and their state survive rotation.
	/// </summary>
	[Activity(Theme = "@android:style/Theme.Holo.Light", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
	public class NatalTabsLight : NatalTabs
	{
		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			ActionBar.SetIcon(Resource.Drawable.toolbar_icon_light);
			this.SetTheme(Resource.Style.ThemeLightTab2);
			SetContentView(Resource.Layout.tab_holder);
			// Tabs are created in order, so each fragment's index in `_fragments` equals its tab
			// position.
			fragm1 = new NatalDataFragment(this); 
			fragm2 = new NatalDataFragment2(this);
			CreateTab(fragm1, GetString(Resource.String.natal1), Resource.Drawable.light1);
			CreateTab(fragm2, GetString(Resource.String.natal2), Resource.Drawable.light2);
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.natal_menu_light, menu);
			return base.OnCreateOptionsMenu(menu);
		}
	}

	[Activity(Theme = "@style/ThemeDark2", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
	public class NatalTabsDark : NatalTabs
	{

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			ActionBar.SetIcon(Resource.Drawable.toolbar_icon_dark);
			this.SetTheme(Resource.Style.ThemeDarkTab2);
			SetContentView(Resource.Layout.tab_holder);
			fragm1 = new NatalDataFragment(this);
			fragm2 = new NatalDataFragment2(this);
			CreateTab(fragm1, GetString(Resource.String.natal1), Resource.Drawable.dark1);
			CreateTab(fragm2, GetString(Resource.String.natal2), Resource.Drawable.light2);
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.natal_menu_dark, menu);
			return base.OnCreateOptionsMenu(menu);
		}
	}

	[Activity()]
	public class NatalTabs : Activity
	{
		/// <summary>
		/// Stays null until a tab is selected or the first `OnStart` falls back to the first
		/// fragment.
		/// </summary>
		protected NatalDataFragment selectedFragment;

		protected NatalDataFragment fragm1, fragm2;

		protected override void OnCreate (Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
			StaticAstroData.IsNatal = true;
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            ActionBar.SetHomeButtonEnabled(true);
            ActionBar.Title = GetText(Resource.String.natal);
            this.ActionBar.NavigationMode = Android.App.ActionBarNavigationMode.Tabs;
		}

		/// <summary>
		/// Indexed by tab position; `TabOnTabSelected` and `OnStart` rely on this.
		/// </summary>
		protected List<NatalDataFragment> _fragments = new List<NatalDataFragment>();

		/// <summary>
		/// The first start relies on a subclass having already called `CreateTab`, otherwise
		/// `_fragments[0]` throws. Later starts, such as a return from the edit activity, reload
		/// both lists.
		/// </summary>
		protected override void OnStart()
		{
			base.OnStart();
			if (selectedFragment != null)
			{
				fragm1.LoadNatals();
				fragm1.SetSelected();
				fragm2.LoadNatals();
				fragm2.SetSelected();
			}
			else
				selectedFragment = _fragments[0];
		}

		protected void CreateTab(NatalDataFragment fragment, string labelText, int iconResourceId)
		{
			// Create each tab with the provided fragment, text, and icon.
			_fragments.Add(fragment);
			ActionBar.Tab tab = ActionBar.NewTab()
				.SetText(labelText)
				.SetIcon(iconResourceId);
			// Add an event handler that will receive a callback when the user presses on a tab.
			tab.TabSelected += TabOnTabSelected;
			// Add each tab to the action bar.
			ActionBar.AddTab(tab);
		}

		/// <summary>
		/// The action bar supplies the transaction, so the fragment is only placed into `layFragm`
		/// here and never committed directly.
		/// </summary>
		protected void TabOnTabSelected(object sender, ActionBar.TabEventArgs tabEventArgs)
		{
			var tab = (ActionBar.Tab)sender;

			selectedFragment = _fragments[tab.Position];
			// Add the tab's fragment to the view.
			tabEventArgs.FragmentTransaction.Replace(Resource.Id.layFragm, selectedFragment);
		}

		/// <summary>
		/// For a return chart the back navigation waits for `bw_RunWorkerCompleted`; otherwise it
		/// happens at once.
		/// </summary>
		private void Save()
		{
			NatalDataFragment.Save();
			if (StaticAstroData.IsReturnChart)
			{
				bw = new BackgroundWorker();
				bw.DoWork += bw_DoWork;
				bw.RunWorkerCompleted += bw_RunWorkerCompleted;
				dialog = ProgressDialog.Show(this, GetString(Resource.String.wait), GetString(Resource.String.calculai), true);
				dialog.SetProgressStyle(ProgressDialogStyle.Spinner);
				dialog.Show();
				bw.RunWorkerAsync();
			}
			else
				OnBackPressed();
		}

		private void Swap()
		{
			NatalDataFragment.Swap();
			if (StaticAstroData.IsReturnChart)
			{
				bw = new BackgroundWorker();
				bw.DoWork += bw_DoWork;
				bw.RunWorkerCompleted += bw_RunWorkerCompleted;
				dialog = ProgressDialog.Show(this, GetString(Resource.String.wait), GetString(Resource.String.calculai), true);
				dialog.SetProgressStyle(ProgressDialogStyle.Spinner);
				dialog.Show();
				bw.RunWorkerAsync();
			}
			else
				OnBackPressed();
		}

		/// <summary>
		/// Closes the progress dialog and leaves only after the cycle dates are computed.
		/// </summary>
		private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			dialog.Cancel();
			dialog.Dismiss();
			OnBackPressed();
		}

		private BackgroundWorker bw;

		private ProgressDialog dialog;

		/// <summary>
		/// Runs on a worker thread, so it must not touch views.
		/// </summary>
		private void bw_DoWork(object sender, DoWorkEventArgs e)
		{
			StaticAstroData.SetCicleDates(StaticAstroData.ChartTypes);
		}

		/// <summary>
		/// Any item not matched below, including the home button enabled in `OnCreate`, saves and
		/// leaves.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Resource.Id.itemAddNatal:
					this.selectedFragment.AddNatal();
					break;
				case Resource.Id.itemEditNatal:
					this.selectedFragment.EditNatal();
					break;
				case Resource.Id.itemDeleteNatal:
					// Deletion is offered only while more than one natal exists in total.
					if (StaticAstroData.Ndc.Natals.Count > 1)
						new AlertDialog.Builder(this).
										SetPositiveButton(GetString(Resource.String.delete_yes),
											(sender, args) =>
											{
												// Deleting may change the other slot's stored id and
												// list, so the other fragment is reloaded and
												// reselected too.
												selectedFragment.DeleteNatal();
												if (Object.Equals(selectedFragment, fragm1))
												{
													fragm2.LoadNatals();
													fragm2.SetSelected();
												}
												if (Object.Equals(selectedFragment, fragm2))
												{
													fragm1.LoadNatals();
													fragm1.SetSelected();
												}
											}
										).
										SetNegativeButton(GetString(Resource.String.cancel),
											(sender, args) =>
											{
											}
										).SetMessage(GetString(Resource.String.message_delete_natal)).SetTitle(GetString(Resource.String.title_delete_natal)).Show();
					else
						Toast.MakeText(this, GetString(Resource.String.there_isnt_natals), ToastLength.Short).Show();
					break;
				case Resource.Id.itemSearchNatal:
					this.selectedFragment.SearchNatal();
					break;
				case Resource.Id.itemCutNatal:
					this.selectedFragment.CutNatal();
					break;
				case Resource.Id.itemInsertNatal:
					// On success both lists are reloaded, starting with the active tab, because
					// the natal has left one catalog and joined another.
					var res = this.selectedFragment.InsertNatal();
					if (res)
					{
						if (Object.Equals(selectedFragment, fragm1))
						{
							fragm1.LoadNatals();
							fragm1.SetSelected();
							fragm2.LoadNatals();
							fragm2.SetSelected();
						}
						else
						{
							fragm2.LoadNatals();
							fragm2.SetSelected();
							fragm1.LoadNatals();
							fragm1.SetSelected();
						}
					}
					break;
				case Resource.Id.itemSwapNatal:
					this.Swap();
					break;
				default:
					this.Save();
					break;
			}
			return base.OnOptionsItemSelected(item);
		}
	}
}
