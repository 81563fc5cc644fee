/*
 * Android fragments for a fixed-star panel: one fragment edits the magnitude limit, the star
 * selection and the orb values kept in SettingsDataContext, and two list fragments show star
 * positions and star aspects. The settings fragment holds both list fragments and sets their
 * DataChanged flag after any change that affects them. On their next OnCreateView the list
 * fragments then rebuild their adapter. Each adapter reads the current settings when it loads its
 * data. Each adapter also keeps one inflated row view per position until its next load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Button = Android.Widget.Button;
using Math = System.Math;

namespace AstrologicalChartsPro
{
	/// <summary>
	/// Settings fragment; it tells the list fragments to refresh through their DataChanged flag.
	/// </summary>
	public class StarOrbMagnFragment : FragmentView
	{
		Spinner sp;
		/// <summary>
		/// Separator placed between star names when the spinner title is built.
		/// </summary>
		static string zs = ", ";
		/// <summary>
		/// True when the current culture formats 1.1 with a comma, meaning the comma is the decimal
		/// separator.
		/// </summary>
		static bool replaceDot = 1.1f.ToString().IndexOf(',') > 0;
		StarFragment starAspects;
		StarFragment starList;
		public string Title { get; set; }
		public int Velichina { get; private set; }
		public List<StarsNames> SelectedStars { get; private set; }

		/// <summary>
		/// Clears the caller's list and refills that same instance, so every holder of the list
		/// sees the new selection. A star is kept when its KeyId occurs anywhere in the stored
		/// "SelectedStars" string. Title joins the kept names in SelectStarsDialog.Stars order,
		/// e.g. two matches A and B give "A, B", and no match leaves it empty.
		/// </summary>
		public StarOrbMagnFragment(StarFragment asp, StarFragment list, List<StarsNames> selected)
		{
			starAspects = asp;
			starList = list;
			SelectedStars = selected;
			string st = SettingsDataContext.Sdc["SelectedStars"].ToString();
			SelectedStars.Clear();
			Title = string.Empty;
			foreach (StarsNames sn in SelectStarsDialog.Stars)
			{
				if (st.IndexOf(sn.KeyId, System.StringComparison.CurrentCulture) > -1)
				{
					SelectedStars.Add(sn);
					if (string.IsNullOrEmpty(Title))
						Title += sn.Name;
					else
						Title = Title + zs + sn.Name;
				}
			}
		}

		/// <summary>
		/// Rewrites typed text to the culture's decimal separator so that float.TryParse accepts
		/// either form, e.g. "2.5" becomes "2,5" under a comma culture.
		/// </summary>
		private static string ReplaceDotZap(string text)
		{
			if (StarOrbMagnFragment.replaceDot)
				return text.Replace('.', ',');
			else
				return text.Replace(',', '.');
		}

		/// <summary>
		/// The layout is built and its handlers attached only while the inherited view is null.
		/// Later calls return the same view, so handlers are never attached twice.
		/// </summary>
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			if (view == null)
			{
				view = inflater.Inflate(Resource.Layout.star_orb_layout, null);
				sp = view.FindViewById<Spinner>(Resource.Id.spinnerStars);
				sp.Adapter = new OneStringAdapter(Activity, Title);
				sp.Touch += SpinnerTouch;

				// ShowStars holds the magnitude limit 1 to 5. Each radio button stands for one
				// value, and any other value leaves all five unchecked.
				Velichina = System.Convert.ToInt32(SettingsDataContext.Sdc["ShowStars"]);

				RadioButton rb1 = view.FindViewById<RadioButton>(Resource.Id.radioButton1);
				RadioButton rb2 = view.FindViewById<RadioButton>(Resource.Id.radioButton2);
				RadioButton rb3 = view.FindViewById<RadioButton>(Resource.Id.radioButton3);
				RadioButton rb4 = view.FindViewById<RadioButton>(Resource.Id.radioButton4);
				RadioButton rb5 = view.FindViewById<RadioButton>(Resource.Id.radioButton5);
				rb1.Checked = Velichina == 1;
				rb2.Checked = Velichina == 2;
				rb3.Checked = Velichina == 3;
				rb4.Checked = Velichina == 4;
				rb5.Checked = Velichina == 5;

				// CheckedChange fires for the button being unchecked as well as for the one being
				// checked. RadioButtonCheckedChange acts only on the checked one.
				rb1.CheckedChange += (object a, RadioButton.CheckedChangeEventArgs b) => { RadioButtonCheckedChange(rb1, 1); };
				rb2.CheckedChange += (object a, RadioButton.CheckedChangeEventArgs b) => { RadioButtonCheckedChange(rb2, 2); };
				rb3.CheckedChange += (object a, RadioButton.CheckedChangeEventArgs b) => { RadioButtonCheckedChange(rb3, 3); };
				rb4.CheckedChange += (object a, RadioButton.CheckedChangeEventArgs b) => { RadioButtonCheckedChange(rb4, 4); };
				rb5.CheckedChange += (object a, RadioButton.CheckedChangeEventArgs b) => { RadioButtonCheckedChange(rb5, 5); };

				EditText et1 = view.FindViewById<EditText>(Resource.Id.editTextFom);
				EditText et2 = view.FindViewById<EditText>(Resource.Id.editTextTo);
				EditText et3 = view.FindViewById<EditText>(Resource.Id.editTextOrb01);
				EditText et4 = view.FindViewById<EditText>(Resource.Id.editTextOrb02);
				EditText ets = view.FindViewById<EditText>(Resource.Id.editTextStars);

				// The casts require the settings to store these orbs as boxed floats.
				float orb1 = (float)SettingsDataContext.Sdc["OrbStar1"];
				float orb2 = (float)SettingsDataContext.Sdc["OrbStar2"];
				float orb3 = (float)SettingsDataContext.Sdc["OrbStar3"];
				float orb4 = (float)SettingsDataContext.Sdc["OrbStar4"];
				float orb5 = (float)SettingsDataContext.Sdc["OrbStars"];

				et1.Text = orb1.ToString();
				et2.Text = orb2.ToString();
				et3.Text = orb3.ToString();
				et4.Text = orb4.ToString();
				ets.Text = orb5.ToString();

				// Runs on every keystroke. Text that does not parse or falls out of range is
				// ignored, so the stored setting keeps its last valid value.
				et1.TextChanged += (object a, Android.Text.TextChangedEventArgs b) => { EditTextChanged(et1, "OrbStar1"); };
				et2.TextChanged += (object a, Android.Text.TextChangedEventArgs b) => { EditTextChanged(et2, "OrbStar2"); };
				et3.TextChanged += (object a, Android.Text.TextChangedEventArgs b) => { EditTextChanged(et3, "OrbStar3"); };
				et4.TextChanged += (object a, Android.Text.TextChangedEventArgs b) => { EditTextChanged(et4, "OrbStar4"); };
				ets.TextChanged += (object a, Android.Text.TextChangedEventArgs b) => { EditTextChanged(ets, "OrbStars"); };
			}
			return view;
		}

		/// <summary>
		/// Saves the new limit only for the checked button. The limit decides which stars both
		/// lists contain, so both fragments are flagged.
		/// </summary>
		void RadioButtonCheckedChange(RadioButton rb, int n)
		{
			if (rb.Checked)
			{
				SettingsDataContext.SetInt("ShowStars", n);
				Velichina = n;
				if (starAspects != null)
					starAspects.DataChanged = true;
				if (starList != null)
					starList.DataChanged = true;
			}
		}

		/// <summary>
		/// Accepts only values above 0 and up to 10. "0", "-1" and "12" are all dropped. Only the
		/// aspect list is flagged because the star list does not use orbs.
		/// </summary>
		void EditTextChanged(EditText et, string key)
		{
			float res = 0;
			if (!string.IsNullOrEmpty(et.Text) && float.TryParse(ReplaceDotZap(et.Text), out res))
			{
				if (res > 0 && res <= 10)
				{
					SettingsDataContext.SetFloat(key, res);
					if (starAspects != null)
						starAspects.DataChanged = true;
				}
			}
		}

		/// <summary>
		/// Acts on finger lift. The spinner has a single item, so index 0 is selected and the star
		/// choice is made in SelectStarsDialog.
		/// </summary>
		void SpinnerTouch(object sender, View.TouchEventArgs e)
		{
			if (e.Event.ActionMasked == MotionEventActions.Up)
			{
				sp.SetSelection(0);
				SelectStarsDialog sc = new SelectStarsDialog(this, sp, starList, starAspects);
				sc.Show(base.FragmentManager, "dialog_fragment");
			}
		}
	}

	/// <summary>
	/// Base for the two list fragments. A subclass rebuilds its adapter on the next OnCreateView
	/// while DataChanged is set, then clears the flag.
	/// </summary>
	public class StarFragment : Fragment
	{
		public bool DataChanged { get; set; }
		protected View view;
		protected ListView lv;
		protected LinearLayout ll;
		protected CheckBox chb;
		protected List<StarsNames> selectedStars;

		/// <summary>
		/// Builds a checkbox above a list and stores both in the protected fields. Subclasses must
		/// call this before they use chb or lv.
		/// </summary>
		protected View GetView()
		{
			ll = new LinearLayout(base.Activity);
			ll.Orientation = Orientation.Vertical;
			lv = new ListView(base.Activity);
			chb = new CheckBox(base.Activity);
			LinearLayout.LayoutParams llp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			llp.SetMargins(8, 4, 8, 4);
			chb.LayoutParameters = llp;
			chb.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
			ll.AddView(chb);
			ll.AddView(lv);
			return ll;
		}
	}

	public class StarAspectsFragment : StarFragment
	{
		StarAspectsAdapter adapter;

		public StarAspectsFragment(List<StarsNames> list)
		{
			selectedStars = list;
		}

		/// <summary>
		/// The first call builds the view and the adapter. Later calls reuse the view and build a
		/// new adapter only when DataChanged is set, keeping the current checkbox state.
		/// </summary>
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			if (view == null)
			{
				view = GetView();
				chb.Text = GetString(Resource.String.Aspects) + " " + GetString(Resource.String.All).ToLower();
				chb.Checked = System.Convert.ToBoolean(SettingsDataContext.Sdc["AllAspects"]);
				adapter = new StarAspectsAdapter(base.Activity, selectedStars, chb.Checked);
				// Toggling the box saves the choice and reloads the existing adapter in place
				// instead of replacing it.
				chb.CheckedChange += (object a, CheckBox.CheckedChangeEventArgs b) => {
					SettingsDataContext.SetBool("AllAspects", chb.Checked);
					adapter.LoadData(selectedStars, chb.Checked);
					adapter.NotifyDataSetChanged();
				};
				lv.Adapter = adapter;
				// A tap stores the position; SetSelection may open interpretations.
				lv.ItemClick += delegate(object sender, AdapterView.ItemClickEventArgs e) {
					adapter.SetSelection(e.Position);
				};
			}
			else if (DataChanged)
			{
				lv.Adapter = adapter = new StarAspectsAdapter(base.Activity, selectedStars, chb.Checked);
				DataChanged = false;
			}
			return view;
		}
	}


	public class ListStarsFragment : StarFragment
	{
		ListStarsAdapter adapter;
		public ListStarsFragment(List<StarsNames> list)
		{
			selectedStars = list;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			if (view == null)
			{
				// Same view reuse and DataChanged refresh as StarAspectsFragment, with the
				// checkbox controlling sorting by name.
				view = GetView();
				chb.Text = GetString(Resource.String.OrderByName);
				chb.Checked = System.Convert.ToBoolean(SettingsDataContext.Sdc["OrderByName"]);
				adapter = new ListStarsAdapter(base.Activity, selectedStars, chb.Checked);
				chb.CheckedChange += (object a, CheckBox.CheckedChangeEventArgs b) => {
					SettingsDataContext.SetBool("OrderByName", chb.Checked);
					adapter.LoadData(selectedStars, chb.Checked);
					adapter.NotifyDataSetChanged();
				};
				lv.Adapter = adapter;
			}
			else if (DataChanged)
			{
				lv.Adapter = adapter = new ListStarsAdapter(base.Activity, selectedStars, chb.Checked);
				DataChanged = false;
			}
			return view;
		}
	}

	public class ListStarsAdapter : BaseAdapter<StarsNames>
	{
		Dictionary<int, View> dictViews = new Dictionary<int, View>();
		List<StarsNames> listStars;
		Activity act;
		public ListStarsAdapter(Activity activity, List<StarsNames> selectedStars, bool orderByName)
		{
			act = activity;
			LoadData(selectedStars, orderByName);
		}

		/// <summary>
		/// The cached row views are cleared first because each position may now hold a different
		/// star.
		/// </summary>
		public void LoadData(List<StarsNames> selectedStars, bool orderByName)
		{
			dictViews.Clear();
			int velich = (int)SettingsDataContext.Sdc["ShowStars"];
			// Below 5 the whole catalogue is filtered by magnitude, e.g. a limit of 2 keeps stars
			// with Velich 1 or 2. At 5 only the user's selected stars are shown.
			if (velich < 5)
			{
				if (orderByName)
				{
					listStars = StaticAstroData.Fsdc.ListStars.Where(s => s.Velich <= velich).OrderBy(s => s.Name).ToList();
				}
				else
				{
					listStars = StaticAstroData.Fsdc.ListStars.Where(s => s.Velich <= velich).OrderBy(s => s.Value).ToList();
				}
			}
			else
			{
				// With name order the selected list is used as it is, in SelectStarsDialog.Stars
				// order, and the shared instance itself is kept.
				if (orderByName)
					listStars = selectedStars;
				else
					listStars = selectedStars.OrderBy(s => s.Value).ToList();
			}
		}
		public override long GetItemId(int position)
		{
			return position;
		}
		public override StarsNames this[int position]
		{
			get { return listStars[position]; }
		}
		public override int Count
		{
			get { return listStars.Count; }
		}
		/// <summary>
		/// Returns the cached view for a position and never uses convertView. The cache lasts until
		/// the next LoadData.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			if (dictViews.ContainsKey(position)) return dictViews[position];
			View view = act.LayoutInflater.Inflate(Resource.Layout.star_name_value_item, null);
			StarsNames sn = listStars[position];
			InfoResult ir = StaticAstroData.ToDegreeMinSecZod(sn.Value);
			view.FindViewById<TextView>(Resource.Id.textViewName).Text = sn.NameShow;
			view.FindViewById<TextView>(Resource.Id.textViewValue).Text = ir.Value;
			view.FindViewById<ImageView>(Resource.Id.imageViewZodiak).SetImageResource(ir.Zod.ResourceId);
			dictViews.Add(position, view);
			return view;
		}
	}

	public class StarAspectsAdapter : BaseAdapter<StarAspectInfo>
	{
		Activity act;
		List<StarAspectInfo> listAsps = new List<StarAspectInfo>();
		Dictionary<int, View> dictViews = new Dictionary<int, View>();
		int selectedIndex = -1;
		public StarAspectsAdapter(Activity activity, List<StarsNames> selectedStars, bool allAspects)
		{
			act = activity;
			LoadData(selectedStars, allAspects);
		}

		/// <summary>
		/// Builds one entry for each star, chart point and aspect that lies within the star's orb.
		/// The earlier entries are discarded first.
		/// </summary>
		public void LoadData(List<StarsNames> selectedStars, bool allAspects)
		{
			listAsps.Clear();
			dictViews.Clear();

			float orb1 = (float)SettingsDataContext.Sdc["OrbStar1"];
			float orb2 = (float)SettingsDataContext.Sdc["OrbStar2"];
			float orb3 = (float)SettingsDataContext.Sdc["OrbStar3"];
			float orb4 = (float)SettingsDataContext.Sdc["OrbStar4"];
			float orb5 = (float)SettingsDataContext.Sdc["OrbStars"];

			int velich = (int)SettingsDataContext.Sdc["ShowStars"];

			var skyListUse = SkyInstanceNameValue.ListInstanceUse;
			// ListAspect[0] is always tested. The remaining aspects with Active above 0 are tested
			// only when allAspects is set.
			var firstAspect = Aspect.ListAspect[0];
			var skyList = SkyInstanceNameValue.ListInstanceFullUse;
			var asps = Aspect.ListAspect.Skip(1).Where(a => a.Active > 0);
			IEnumerable<StarsNames> sstars;
			// Picks stars by the same rule as ListStarsAdapter, without sorting.
			if (velich >= 5)
				sstars = selectedStars;
			else
				sstars = StaticAstroData.Fsdc.ListStars.Where(s => s.Velich <= velich);
			foreach (var star in sstars)
			{
				double orb = 0;
				// A selected star uses the common star orb when that orb is positive. Any other
				// star takes its orb from its magnitude, with 4 and above sharing orb4. For
				// example, an unselected star with Velich 2 uses orb2.
				if (selectedStars.Contains(star) && orb5 > 0)
				{
					orb = orb5;
				}
				else
				{
					switch (star.Velich)
					{
						case 1: orb = orb1; break;
						case 2: orb = orb2; break;
						case 3: orb = orb3; break;

						default:
							orb = orb4; break;
					}
				}
				// Lots are tested at their single position; other objects also pass a ValueStart
				// to ValueEnd range.
				foreach (var skyinst in skyListUse)
				{
					AspectingParts ap;
					if (skyinst.Instance is LotInstance)
						ap = firstAspect.IsAspectingStar(skyinst.Value, star.Value, orb);
					else
						ap = firstAspect.IsAspectingStar(skyinst.Value, skyinst.ValueStart, skyinst.ValueEnd, star.Value, orb);
					if (ap.IsAspecting)
						listAsps.Add(new StarAspectInfo(ap, star, skyinst));
				}
				// When house data exists, Asc and Mc are tested with a range 12 degrees either
				// side, wrapped into 0–360. For example, Asc 5 gives 353 to 17.
				if (StaticAstroData.Hb != null)
				{
					HomesBase hb = StaticAstroData.Hb;
					AspectingParts ap = firstAspect.IsAspectingStar(
						hb.HousesGroup.Asc, StaticAstroData.ToAngle360(hb.HousesGroup.Asc - 12), StaticAstroData.ToAngle360(hb.HousesGroup.Asc + 12), star.Value, orb);
					if (ap.IsAspecting)
						listAsps.Add(new StarAspectInfo(ap, star, House.Asc.ToString()));
					ap = firstAspect.IsAspectingStar(
						hb.HousesGroup.Mc, StaticAstroData.ToAngle360(hb.HousesGroup.Mc - 12), StaticAstroData.ToAngle360(hb.HousesGroup.Mc + 12), star.Value, orb);
					if (ap.IsAspecting)
						listAsps.Add(new StarAspectInfo(ap, star, House.Mc.ToString()));
					// Vx is tested with the first aspect only when the vertex setting enables it.
					if (VertexSetting.Instance.IsUse0)
					{
						ap = firstAspect.IsAspectingStar(
						hb.HousesGroup.Vx, StaticAstroData.ToAngle360(hb.HousesGroup.Vx - 12), StaticAstroData.ToAngle360(hb.HousesGroup.Vx + 12), star.Value, orb);
						if (ap.IsAspecting)
							listAsps.Add(new StarAspectInfo(ap, star, House.Vx.ToString()));
					}
					// Tests all twelve house cusps with the same ±12 range and labels each entry
					// with that house's short name.
					if (hb.AllHoses != null)
					{
						for (int ii = 0; ii < 12; ii++)
						{
							double val = hb.AllHoses[ii];
							ap = firstAspect.IsAspectingStar(val, StaticAstroData.ToAngle360(val - 12), StaticAstroData.ToAngle360(val + 12), star.Value, orb);
							if (ap.IsAspecting)
								listAsps.Add(new StarAspectInfo(ap, star, HouseSetting.ListHouseSettings[ii].HomeNameShort));
						}
					}
				}

				// Runs the other active aspects against the full-use object list, with the same
				// lot and range handling as above.
				if (allAspects)
				{
					foreach (var skyinst in skyList)
					{
						foreach (var asp in asps)
						{
							AspectingParts ap;
							if (skyinst.Instance is LotInstance)
								ap = asp.IsAspectingStar(skyinst.Value, star.Value, orb);
							else
								ap = asp.IsAspectingStar(skyinst.Value, skyinst.ValueStart, skyinst.ValueEnd, star.Value, orb);
							if (ap.IsAspecting)
								listAsps.Add(new StarAspectInfo(ap, star, skyinst));
						}
					}
					if (StaticAstroData.Hb != null)
					{
						HomesBase hb = StaticAstroData.Hb;
						// Entries 0 and 9 of the house settings control whether Asc and Mc take
						// part in these aspects.
						HouseSetting asc = HouseSetting.ListHouseSettings[0];
						HouseSetting mc = HouseSetting.ListHouseSettings[9];
						foreach (var asp in asps)
						{
							if (asc.IsAspectUse)
							{
								AspectingParts ap = asp.IsAspectingStar(
										hb.HousesGroup.Asc, StaticAstroData.ToAngle360(hb.HousesGroup.Asc - 12), StaticAstroData.ToAngle360(hb.HousesGroup.Asc + 12), star.Value, orb);
								if (ap.IsAspecting)
									listAsps.Add(new StarAspectInfo(ap, star, House.Asc.ToString()));
							}
							if (mc.IsAspectUse)
							{
								AspectingParts ap = asp.IsAspectingStar(
									hb.HousesGroup.Mc, StaticAstroData.ToAngle360(hb.HousesGroup.Mc - 12), StaticAstroData.ToAngle360(hb.HousesGroup.Mc + 12), star.Value, orb);
								if (ap.IsAspecting)
									listAsps.Add(new StarAspectInfo(ap, star, House.Mc.ToString()));
							}
							if (VertexSetting.Instance.IsFullUse0)
							{
								AspectingParts ap = asp.IsAspectingStar(
									hb.HousesGroup.Vx, StaticAstroData.ToAngle360(hb.HousesGroup.Vx - 12), StaticAstroData.ToAngle360(hb.HousesGroup.Vx + 12), star.Value, orb);
								if (ap.IsAspecting)
									listAsps.Add(new StarAspectInfo(ap, star, House.Vx.ToString()));
							}
						}
					}
				}
			}
		}
		public override long GetItemId(int position)
		{
			return position;
		}
		public override StarAspectInfo this[int position]
		{
			get { return listAsps[position]; }
		}
		public override int Count
		{
			get { return listAsps.Count; }
		}

		/// <summary>
		/// Stores the index and opens InterpretationsActivity only for an entry whose aspect type
		/// is Asp0. The ids are passed through a static field before the activity starts.
		/// </summary>
		public void SetSelection(int index)
		{
			selectedIndex = index;
			StarAspectInfo saif = SelectedObject;
			if (saif != null && saif.AspectInst.Type == AspectType.Asp0)
			{
				InterpretationsActivity.ListIdTitle = saif.GetIdsList();
				act.StartActivity(typeof(InterpretationsActivity));
			}
		}

		/// <summary>
		/// Null while selectedIndex is -1, its starting value.
		/// </summary>
		public StarAspectInfo SelectedObject
		{
			get
			{
				if (selectedIndex > -1) return listAsps[selectedIndex];
				return null;
			}
		}

		/// <summary>
		/// Shows a glyph when the resource id is positive and falls back to text otherwise. Cached
		/// like ListStarsAdapter rows.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			if (dictViews.ContainsKey(position)) return dictViews[position];
			View view = act.LayoutInflater.Inflate(Resource.Layout.aspect_list_item, null);
			StarAspectInfo sai = listAsps[position];
			TextView textViewTitleObject = view.FindViewById<TextView>(Resource.Id.textViewTitleObject);
			ImageView imageViewGlyphsObject = view.FindViewById<ImageView>(Resource.Id.imageViewGlyphsObject);
			if (sai.PlanetImage > 0)
			{
				textViewTitleObject.Visibility = ViewStates.Gone;
				imageViewGlyphsObject.SetImageResource(sai.PlanetImage);
			}
			else
			{
				imageViewGlyphsObject.Visibility = ViewStates.Gone;
				textViewTitleObject.Text = sai.ObjectName;
			}
			ImageView imageViewAspGlyphs = view.FindViewById<ImageView>(Resource.Id.imageViewAspGlyphs);
			TextView textViewTitleAsp = view.FindViewById<TextView>(Resource.Id.textViewTitleAsp);
			if (sai.AspectSymvol > 0)
			{
				imageViewAspGlyphs.SetImageResource(sai.AspectSymvol);
				textViewTitleAsp.Visibility = ViewStates.Gone;
			}
			else
			{
				imageViewAspGlyphs.Visibility = ViewStates.Gone;
				textViewTitleAsp.Text = sai.AspectTag;
				textViewTitleAsp.SetTextColor(sai.ColorBrush);
			}
			view.FindViewById<TextView>(Resource.Id.textViewTitleStar).Text = sai.StarName;
			view.FindViewById<TextView>(Resource.Id.textViewAspDraconic).Text = sai.AspectOrbis;
			dictViews.Add(position, view);
			return view;
		}
	}

	/// <summary>
	/// Single-item adapter that lets the spinner show the selected-stars summary as its only entry.
	/// </summary>
	public class OneStringAdapter : BaseAdapter<string>
	{
		string line;
		Activity act;
		public OneStringAdapter(Activity activity, string str)
		{
			act = activity;
			line = str;
		}
		public override long GetItemId(int position)
		{
			return position;
		}
		public override string this[int position]
		{
			get { return line; }
		}
		public override int Count
		{
			get { return 1; }
		}
		/// <summary>
		/// Builds a new view on every call without using convertView; the text colour comes from
		/// StaticAstroData.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			LinearLayout ll = new LinearLayout(act) { LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) };
			TextView tv = new TextView(act);
			tv.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			ll.AddView(tv);
			StaticAstroData.SetTextColor(tv);
			tv.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
			tv.Text = line;
			return ll;
		}
	}

}
