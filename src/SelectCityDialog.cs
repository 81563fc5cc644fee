using System;
using System.Collections.Generic;
using Android.Widget;
using Android.App;
using Android.Views;
using Android.Text;
using System.Linq;
using Android.Runtime;
using Android.Content;

namespace AstrologicalChartsPro
{
	/// <summary>
	/// Select city dialog.
	/// </summary>
	public class SelectCityDialog : DialogFragment
	{
		private CityAdapter cityAdaprer;
		private CityAdapter filteredAdapter;
		private System.Action<Cities> action;
		private ListView lv;
		private EditText searchText;
		private List<Cities> cities;
		private Activity activity;
		private bool showBtn;
		/// <summary>
		/// Initializes a new instance of the <see cref="AstrologicalChartsPro.SelectCityDialog"/> class.
		/// </summary>
		/// <param name="act">Act.</param>
		/// <param name="list">List.</param>
		/// <param name="metod">Metod.</param>
		/// <param name="selected">Selected.</param>
		/// <param name="showAdd">If set to <c>true</c> show add.</param>
		public SelectCityDialog (Activity act, List<Cities> list, Action<Cities> metod, Cities selected = null, bool showAdd = false)
		{
			this.activity = act;
			this.cities = list;
			// Both adapters start as the full list; filteredAdapter always points to whatever the
			// list view shows, so clicks map positions correctly.
			this.cityAdaprer = this.filteredAdapter = new CityAdapter (act, this.cities);
			this.action = metod;
			// With no selection given, the first city is preselected, so the list must not be
			// empty.
			this.SelectedCity = selected == null ? list [0] : selected;
			this.showBtn = showAdd;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AstrologicalChartsPro.SelectCityDialog"/> class.
		/// </summary>
		public SelectCityDialog ()
		{
		}

		/// <summary>
		/// Serchs the text text changed.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event.</param>
		private void searchText_TextChanged (object sender, TextChangedEventArgs e)
		{
			if (string.IsNullOrEmpty (this.searchText.Text)) {
				// Clearing the search restores the full list and scrolls back to the selected
				// city.
				this.lv.Adapter = this.filteredAdapter = this.cityAdaprer;
				this.lv.SetSelection (this.cities.IndexOf (this.SelectedCity));
			} else {
				var tempName = string.Empty;
				// Only the first character is upper-cased and the match is case-sensitive, so
				// typing "mos" finds names containing "Mos". Results are ordered by match
				// position, so prefix matches come first.
				var firstChar = this.searchText.Text [0];
				if (Char.IsLower (firstChar)) {
					tempName += Char.ToUpper (firstChar);
					for (int i = 1; i < this.searchText.Text.Length; i++) {
						tempName += this.searchText.Text [i];
					}
				} else {
					tempName = this.searchText.Text;
				}
				var temp = this.cities.Where (c => c.Name.IndexOf (tempName, StringComparison.CurrentCulture) > -1).OrderBy (c => c.Name.IndexOf (tempName, StringComparison.CurrentCulture));
				if (temp.Any ()) {
					this.lv.Adapter = this.filteredAdapter = new CityAdapter (this.activity, temp);
				} else {
					this.lv.Adapter = this.filteredAdapter = this.cityAdaprer;
					this.lv.SetSelection (this.cities.IndexOf (this.SelectedCity));
				}
			}
		}

		/// <summary>
		/// Lvs the item click.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event.</param>
		private void lv_ItemClick (object sender, AdapterView.ItemClickEventArgs e)
		{
			// The position is read from the shown adapter, which may be a filtered subset of
			// cities.
			this.SelectedCity = this.filteredAdapter.Items [e.Position];
			this.action.Invoke (this.SelectedCity);
			this.Dialog.Cancel ();
		}

		/// <summary>
		/// Gets the selected city.
		/// </summary>
		/// <value>The selected city.</value>
		public Cities SelectedCity { get; private set; }

		/// <summary>
		/// Ons create dialog.
		/// </summary>
		/// <returns>The create dialog.</returns>
		/// <param name="savedInstanceState">Saved instance state.</param>
		public override Dialog OnCreateDialog (Android.OS.Bundle savedInstanceState)
		{
			var builder = new AlertDialog.Builder (this.Activity);
			var layout = this.Activity.LayoutInflater.Inflate (Resource.Layout.city_selector, null);
			// The activity is set only by the parameterised constructor; after the parameterless
			// one there is no data, so the dialog dismisses itself.
			if (this.activity != null) {
				this.lv = layout.FindViewById<ListView> (Resource.Id.list);
				this.searchText = layout.FindViewById<EditText> (Resource.Id.etSearch);
				this.lv.Adapter = this.filteredAdapter = this.cityAdaprer;
				this.lv.SetSelection (this.cities.IndexOf (this.SelectedCity));
				this.lv.ChoiceMode = ChoiceMode.Single;
				this.lv.ItemClick += this.lv_ItemClick;
				this.searchText.TextChanged += this.searchText_TextChanged;
			} else {
				this.Dismiss ();
			}
			builder.SetView (layout);
			if (this.showBtn) {
				builder.SetPositiveButton (Resource.String.add, this.AddNewPlace);
			}
			return builder.Create ();
		}

		/// <summary>
		/// Adds the new place.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event.</param>
		private void AddNewPlace (object sender, DialogClickEventArgs e)
		{
			var intent = new Intent (this.activity, typeof(EditCityActivity ));
			// Id 0 asks the edit screen to create a new place rather than edit one.
			intent.PutExtra ("IdCity", 0);
			this.activity.StartActivity (intent);
		}

		/// <summary>
		/// Property WasShown.
		/// </summary>
		/// <value><c>true</c> if was shown; otherwise, <c>false</c>.</value>
		public bool WasShown { get; private set;}

		/// <summary>
		/// Show the specified manager and tag.
		/// </summary>
		/// <param name="manager">Manager.</param>
		/// <param name="tag">Tag.</param>
		public override void Show (FragmentManager manager, string tag)
		{
			// WasShown lets callers avoid showing the dialog twice; cancel and dismiss reset it.
			this.WasShown = true;
			base.Show (manager, tag);
		}

		/// <summary>
		/// Raises the cancel event.
		/// </summary>
		/// <param name="dialog">Dialog.</param>
		public override void OnCancel (IDialogInterface dialog)
		{
			base.OnCancel (dialog);
			WasShown = false;
		}

		/// <summary>
		/// Raises the dismiss event.
		/// </summary>
		/// <param name="dialog">Dialog.</param>
		public override void OnDismiss (IDialogInterface dialog)
		{
			base.OnDismiss (dialog);
			WasShown = false;
		}
	}
}
