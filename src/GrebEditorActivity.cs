/*
 * Provides an editing screen for a lot formula: three chart objects joined by two sign choices,
 * plus a name and an icon. A static constructor builds the object lists once and a map from object
 * id to list position. OnCreate fills the spinners either with defaults or with the values of the
 * lot whose id arrives in the "IdGreb" extra. The menu's data_change item writes the choices back,
 * inserting a new lot or updating the existing one, and then closes the screen. Two adapters
 * render the object and icon spinners, and two empty subclasses register the tablet chart selector
 * under a fixed light or dark theme.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro {
	/// <summary>
	/// Keyboard changes are declared as handled, so the activity is not recreated for them and
	/// unsaved spinner choices stay in place.
	/// </summary>
	[Activity (ConfigurationChanges=(ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden))]			
	public class GrebEditorActivity : Activity {
		/// <summary>
		/// Holds the objects a formula may reference, shared by all instances. Position 0 is an
		/// empty entry, so SetSelection(0) starts a new formula with nothing chosen.
		/// </summary>
		static List<IdNameImage> listObjects;
		/// <summary>
		/// Holds the same items as listObjects, followed by the first 12 lots. Because listObjects
		/// is its prefix, each position in listObjects names the same item here, so AddNew and
		/// SaveChanges can index listObjects2 whichever list the adapter shows.
		/// </summary>
		static List<IdNameImage> listObjects2;
		static List<string> listZnak;		
		/// <summary>
		/// Maps an object Id to its position in listObjects2 and turns a stored Object1..3 id back
		/// into a spinner selection. Dictionary.Add throws on a repeated Id, so ids across
		/// listObjects2 must be unique.
		/// </summary>
		static Dictionary<int, int> dicIdsNum;
		/// <summary>
		/// Holds icon name and resource pairs for the current theme; a spinner position indexes
		/// this list both when displaying and when saving.
		/// </summary>
		List<KeyValuePair<string, int>> listIconRes;

		Spinner spIcons;
		Spinner spObject1, spZnak1, spObject2, spZnak2, spObject3;
		TextView txtSkobStart, txtSkobEnd;
		EditText edorGrebNazv;

		LotInstance lotInst;
				
		static GrebEditorActivity () {
			listObjects = new List<IdNameImage> ();
			listObjects2 = new List<IdNameImage> ();
			// The index of each sign is the value stored in Znak1 and Znak2 and matches the
			// LotFormula.DictZnak keys 0, 1 and 2; index 2 is the sign that brings in brackets.
			listZnak = new List<string> { "—", "+", "±" };
			dicIdsNum = new Dictionary<int, int> ();

			listObjects.Add (new IdNameImage ());//пустое место на первом месте
			listObjects.AddRange (SkyInstance.Planets10.Select (s => new IdNameImage (s)));			
			// Angles use fixed ids 113 to 117, the same ids LotFormula.GetObjectValueById switches
			// on.
			listObjects.Add (new IdNameImage (114, House.Asc.ToString ()));
			listObjects.Add (new IdNameImage (115, House.Dsc.ToString ()));
			listObjects.Add (new IdNameImage (116, House.Mc.ToString ()));
			listObjects.Add (new IdNameImage (117, House.Ic.ToString ()));
			listObjects.Add (new IdNameImage (113, House.Vx.ToString ()));
			// Ids 101 to 112 resolve in LotFormula to HomesBase.AllHoses[id - 101], so 101 reads
			// entry 0.
			for (int i = 1; i <= 12; i++) {
				listObjects.Add (new IdNameImage (100 + i, HomesBase.Hh + i));
			}
			// Ids 201 to 212 send AllHoses[id - 201] to GetLordValue in LotFormula.
			for (int i = 1; i <= 12; i++) {
				listObjects.Add (new IdNameImage (200 + i, HomesBase.Dr + i));
			}
			// The first 11 sky instances are skipped; the rest are appended after the house
			// entries.
			listObjects.AddRange (SkyInstance.ListSkyInst.Skip (11).Select (s => new IdNameImage (s)));			

			listObjects2.AddRange (listObjects);
			// Only the first 12 lots are offered as formula objects.
			listObjects2.AddRange (LotInstance.ListLotInst.Take(12).Select (s => new IdNameImage (s)));
			// ind counts positions, so each Id maps to the index its item holds in listObjects2.
			int ind = 0;
			foreach (var item in listObjects2) {
				dicIdsNum.Add (item.Id, ind);
				ind++;
			}
		}

		protected override void OnCreate(Bundle savedInstanceState) {
			base.OnCreate (savedInstanceState);			

			// The theme is set before SetContentView inflates the layout, so the views are created
			// with it.
			if (StaticAstroData.IsDarkMode)
				SetTheme (Resource.Style.ThemeDark2);
			else
				SetTheme (Android.Resource.Style.ThemeHoloLight);

			ActionBar.SetDisplayHomeAsUpEnabled (true);
			ActionBar.SetHomeButtonEnabled (true);
			ActionBar.Title = GetText (Resource.String.lot_editor);

			SetContentView (Resource.Layout.grebs_editor);

			// A missing extra (0) or a non-positive id means a new lot. lotInst then stays null,
			// which selects both the default selections below and AddNew over SaveChanges.
			int idGreb = Intent.GetIntExtra ("IdGreb", 0);
			if (idGreb > 0)
				lotInst = LotInstance.ListLotInst.FirstOrDefault (l => l.Id == idGreb) as LotInstance;


			spIcons = FindViewById<Spinner> (Resource.Id.spIcons);
			edorGrebNazv = FindViewById<EditText> (Resource.Id.edorGrebNazv);

			txtSkobStart = FindViewById<TextView> (Resource.Id.txtSkobStart);
			txtSkobEnd = FindViewById<TextView> (Resource.Id.txtSkobEnd);
			spObject1 = FindViewById<Spinner> (Resource.Id.spObject1);
			spZnak1 = FindViewById<Spinner> (Resource.Id.spZnak1);
			spObject2 = FindViewById<Spinner> (Resource.Id.spObject2);
			spZnak2 = FindViewById<Spinner> (Resource.Id.spZnak2);
			spObject3 = FindViewById<Spinner> (Resource.Id.spObject3);

			// The pairs are copied into a list so that positions stay fixed for the icon adapter
			// and for saving.
			listIconRes = StaticAstroData.IsDarkMode ? SkyInstance.DictIconRes0.ToList() : SkyInstance.DictIconRes.ToList ();

			spIcons.Adapter = new GrebIconsAdapter (this, listIconRes);				
			spZnak1.Adapter = spZnak2.Adapter =
				new ArrayAdapter<string> (this, Android.Resource.Layout.SimpleSpinnerDropDownItem, listZnak);

			// A new lot offers lots as objects too and starts every spinner at position 0.
			if (lotInst == null) {			
				spObject3.Adapter = spObject2.Adapter = spObject1.Adapter = new FormulaItemsAdapter (this, listObjects2);
				spIcons.SetSelection (0);
				spObject1.SetSelection (0);
				spZnak1.SetSelection (0);
				spObject2.SetSelection (0);
				spZnak2.SetSelection (0);
				spObject3.SetSelection (0);
			} else {
				// A lot with IdLot below 13 gets the list without lots, so it can only reference
				// chart objects. Its saved positions still agree with listObjects2 because
				// listObjects is the prefix.
				if (lotInst.LotInst.IdLot < 13) {
					spObject3.Adapter = spObject2.Adapter = spObject1.Adapter = new FormulaItemsAdapter (this, listObjects);
				} else {
					spObject3.Adapter = spObject2.Adapter = spObject1.Adapter = new FormulaItemsAdapter (this, listObjects2);
				}
				edorGrebNazv.Text = lotInst.LotInst.Name;
				var icInd = listIconRes.FirstOrDefault (i => string.Equals (i.Key, lotInst.LotInst.Icon));
				spIcons.SetSelection (listIconRes.IndexOf (icInd));
				// dicIdsNum gives the position in listObjects2, which is also the position in
				// listObjects for non-lot ids. A stored id absent from the map throws
				// KeyNotFoundException.
				spObject1.SetSelection (dicIdsNum [lotInst.LotInst.Object1]);
				// Signs are stored as spinner positions, so they are applied directly.
				spZnak1.SetSelection (lotInst.LotInst.Znak1);
				spObject2.SetSelection (dicIdsNum [lotInst.LotInst.Object2]);
				spZnak2.SetSelection (lotInst.LotInst.Znak2);
				spObject3.SetSelection (dicIdsNum [lotInst.LotInst.Object3]);
			}

			// Brackets are shown only for the ± sign (position 2), matching how LotFormula.Formula
			// groups Object2 and Object3 when Znak1 > 1.
			if (spZnak1.SelectedItemPosition < 2)
				txtSkobStart.Visibility = txtSkobEnd.Visibility = ViewStates.Gone;

			// The check above sets the initial visibility; this handler updates it on each later
			// change.
			spZnak1.ItemSelected += (object sender, AdapterView.ItemSelectedEventArgs e) => {
				if (e.Position < 2) {
					txtSkobStart.Visibility = txtSkobEnd.Visibility = ViewStates.Gone;
				} else {
					txtSkobStart.Visibility = txtSkobEnd.Visibility = ViewStates.Visible;
				}
			};
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			MenuInflater.Inflate (Resource.Menu.homes_info_sign_menu, menu);
			return base.OnCreateOptionsMenu (menu);
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			// Only data_change saves, and it also flags GrebSettingsFragment that the list
			// changed. Any other item, including the home/up button, leaves without saving.
			if (item.ItemId == Resource.Id.data_change) {
				GrebSettingsFragment.IsListChanged = true;
				if(lotInst == null){
					AddNew ();
				}else{
					SaveChanges ();
				}
				OnBackPressed ();
			} else {
				OnBackPressed ();
			}
			return base.OnOptionsItemSelected (item);
		}

		/// <summary>
		/// Inserts a lot from the current selections. Object ids are read from listObjects2 by
		/// position, which matches a new lot because all three spinners show listObjects2.
		/// </summary>
		void AddNew() {
			StaticAstroData.Ndc.InsertLot (edorGrebNazv.Text, 
				listIconRes [spIcons.SelectedItemPosition].Key,
				listObjects2 [spObject1.SelectedItemPosition].Id,
				spZnak1.SelectedItemPosition,
				listObjects2 [spObject2.SelectedItemPosition].Id,
				spZnak2.SelectedItemPosition,
				listObjects2 [spObject3.SelectedItemPosition].Id
			);
		}
		/// <summary>
		/// Copies the selections into the existing lot, persists it through Ndc.UpdateLot and then
		/// calls UpdateNames on the instance.
		/// </summary>
		void SaveChanges() {
			lotInst.LotInst.Icon = listIconRes [spIcons.SelectedItemPosition].Key;
			lotInst.LotInst.Name = edorGrebNazv.Text;
			lotInst.LotInst.Object1 = listObjects2 [spObject1.SelectedItemPosition].Id;
			lotInst.LotInst.Znak1 = spZnak1.SelectedItemPosition;
			lotInst.LotInst.Object2 = listObjects2 [spObject2.SelectedItemPosition].Id;
			lotInst.LotInst.Znak2 = spZnak2.SelectedItemPosition;
			lotInst.LotInst.Object3 = listObjects2 [spObject3.SelectedItemPosition].Id; 
			StaticAstroData.Ndc.UpdateLot (lotInst.LotInst);
			lotInst.UpdateNames ();
		}
	}


	/// <summary>
	/// Spinner adapter over IdNameImage items, shared by all three object spinners; an item's
	/// position doubles as its id.
	/// </summary>
	public class FormulaItemsAdapter : BaseAdapter<IdNameImage> {
		List<IdNameImage> items;
		Activity act;
		public FormulaItemsAdapter (Activity context, List<IdNameImage> list) {
			act = context;
			items = list;
		}
		public override long GetItemId (int position) {
			return position;
		}
		public override IdNameImage this [int position] {
			get { return items [position]; }
		}
		public override int Count {
			get { return items.Count; }
		}
		/// <summary>
		/// A fresh view is inflated on every call and convertView is not reused. Items with an
		/// image resource show only the image; the others show their name and hide the image view.
		/// </summary>
		public override View GetView (int position, View convertView, ViewGroup parent) {
			var item = items [position];
			View view = act.LayoutInflater.Inflate (Resource.Layout.lot_spinner_item, null);			
			if (item.ImgRes > 0) {
				view.FindViewById<ImageView> (Resource.Id.spinner_item_img).SetImageResource (item.ImgRes);								
			} else {
				view.FindViewById<TextView> (Resource.Id.spinner_item_name).Text = item.Name;
				view.FindViewById<ImageView> (Resource.Id.spinner_item_img).Visibility = ViewStates.Gone;
			}
			return view;
		}
	}
	/// <summary>
	/// Icon spinner adapter whose indexer yields the drawable resource id. The editor reads the
	/// icon name from its own listIconRes by the same position.
	/// </summary>
	public class GrebIconsAdapter : BaseAdapter<int> {
		Activity act;
		List<KeyValuePair<string, int>> listIconRes;
		public GrebIconsAdapter (Activity context, List<KeyValuePair<string, int>> resIconList) {
			act = context;
			listIconRes = resIconList;
		}
		public override long GetItemId (int position) {
			return position;
		}
		public override int this [int position] {
			get { return listIconRes [position].Value; }
		}
		public override int Count {
			get { return listIconRes.Count; }
		}
		public override View GetView (int position, View convertView, ViewGroup parent) {
			View view = act.LayoutInflater.Inflate (Resource.Layout.spinner_icon_flag, null);
			view.FindViewById<ImageView> (Resource.Id.spinner_icon_img).SetImageResource (listIconRes [position].Value);
			return view;
		}
	}

	/// <summary>
	/// These empty subclasses only register ChartSelectorTabletActivity under a fixed light or dark
	/// theme through the Activity attribute.
	/// </summary>
	[Activity (Theme = "@android:style/Theme.Holo.Light", ConfigurationChanges=(ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden))]			
	public class ChartSelectorTabletActivityLight : ChartSelectorTabletActivity {	}
	[Activity (Theme = "@style/ThemeDark2", ConfigurationChanges=(ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden))]			
	public class ChartSelectorTabletActivityDark : ChartSelectorTabletActivity {	}
}
