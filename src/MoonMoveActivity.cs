/*
 * Shows lunar event lists (Moon aspects, phases, lunar days, eclipses and void-of-course periods)
 * as tabs. Each MoonBaseFragment loads its list from StaticAstroData.Adc the first time Results is
 * read. It wraps the list in a MoonBaseAdapter subclass that adds a trailing "show more" row.
 * Clicking that row calls CalcNext, which fetches the next batch starting from the last loaded
 * date and appends it. The fragment remembers the highlighted row, and the activity's menu uses
 * that row either to write the date back into StaticAstroData or to open a notification dialog.
 * The void-of-course tab builds its strings from the aspects fragment's results and grows together
 * with it through MoonCicleDateAdapter.CalcNext.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsPro
{
	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class MoonMoveActivity : MyTabActivityText
	{
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			int resPhases;
			int resDays;
			int resVoid;

			if (StaticAstroData.IsDarkMode)
			{
				resPhases = Resource.Drawable.icon_moon_phases;
				resDays = Resource.Drawable.icon_moon_cicle;
				resVoid = Resource.Drawable.icon_slowly_moon;
			}
			else
			{
				resPhases = Resource.Drawable.icon_moon_phases_b;
				resDays = Resource.Drawable.icon_moon_cicle_b;
				resVoid = Resource.Drawable.icon_slowly_moon_b;
			}

			// The aspects fragment is kept in a variable because the void-of-course fragment needs
			// it, and because it starts as selectedFragment, the target of the menu actions.
			MoonAspectsFragment maf = new MoonAspectsFragment();
			CreateTab(maf, GetString(Resource.String.asp), Resource.Drawable.icon_asp);
			selectedFragment = maf;

			CreateTab(new MoonPhasesFragment(), GetString(Resource.String.lunapht), resPhases);
			CreateTab(new MoonDaysFragment(), GetString(Resource.String.cicle), resDays);
			CreateTab(new EclipsesFragment(), GetString(Resource.String.eclipses), Resource.Drawable.electo);
			// The VoidOfMoonFragment constructor registers itself on maf. That must happen before
			// maf's SetAdapter runs, or the aspects adapter gets null and skips every
			// void-of-course update.
			CreateTab(new VoidOfMoonFragment(maf), GetString(Resource.String.slowly), resVoid);
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.sel_notification_date, menu);
			// Item id 1 is added in code and stands for "set notification"; the id is checked in
			// OnMenuItemSelected.
			menu.Add(0, 1, 1, GetString(Resource.String.setnotific));

			return base.OnCreateOptionsMenu(menu);
		}

		/// <summary>
		/// selCurrDate applies the selected date, id 1 sets a notification, and any other item goes
		/// back. Every item reports that it was handled.
		/// </summary>
		public override bool OnMenuItemSelected(int featureId, IMenuItem item)
		{
			if (item.ItemId == Resource.Id.selCurrDate)
			{
				// A selected fragment that is not a MoonBaseFragment, such as VoidOfMoonFragment,
				// makes this item do nothing.
				if (selectedFragment is MoonBaseFragment)
				{
					var frag = selectedFragment as MoonBaseFragment;
					frag.SetSelectedDate(this);
				}
			}
			else if (item.ItemId == 1)
			{
				if (selectedFragment is MoonBaseFragment)
				{
					var frag = selectedFragment as MoonBaseFragment;
					frag.SetNotification(this);
				}
			}
			else
				OnBackPressed();

			return true;
		}
	}

	/// <summary>
	/// Shared base for the date-list tabs. It builds a plain ListView in code, tracks one
	/// highlighted row and turns that row into a date or a notification. The background and
	/// highlight colours follow dark mode.
	/// </summary>
	public class MoonBaseFragment : FragmentView
	{
		protected ListView lv;
		protected MoonBaseAdapter adapter;
		protected int titleId;
		protected Android.Graphics.Color backgroundColor;
		protected Android.Graphics.Color selectColor;

		public List<MoonCicleDate> ResultsMoon { get; protected set; }
		/// <summary>
		/// -1 means no row is selected; both menu actions check for it.
		/// </summary>
		protected int position = -1;

		public MoonBaseFragment()
		{
			if (StaticAstroData.IsDarkMode)
			{
				backgroundColor = Android.Graphics.Color.Black;
				selectColor = Android.Graphics.Color.DarkGray;
			}
			else
			{
				backgroundColor = Android.Graphics.Color.White;
				selectColor = Android.Graphics.Color.LightGray;
			}
		}

		public int SelectedPosition { get { return position; } }
		public int TitleId { get { return titleId; } }
		public MoonBaseAdapter Adapter { get { return adapter; } }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			if (view == null)
			{
				lv = new Android.Widget.ListView(Activity);
				view = lv;

				lv.ItemClick += lv_ItemClick;
				// Subclasses override SetAdapter to create their adapter once and attach it to lv.
				SetAdapter();
			}
			return view;
		}

		public virtual void SetAdapter() { }

		/// <summary>
		/// The base property just wraps ResultsMoon. Subclasses override it so the list loads on
		/// first read.
		/// </summary>
		public virtual List<MoonCicleDate> Results { get { return ResultsMoon; } set { ResultsMoon = value; } }

		protected void lv_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			if (Results != null && adapter != null)
			{
				// The adapter's Count is one more than Results, so a click at index Results.Count
				// is the "show more" row and loads the next batch instead of selecting.
				if (e.Position == Results.Count)
					adapter.CalcNext();
				else
				{
					// The highlight is applied to the adapter's cached row views, indexed by list
					// position; the previous row gets its normal background back.
					if (position > -1)
						adapter.Views[position].SetBackgroundColor(backgroundColor);

					adapter.Views[e.Position].SetBackgroundColor(selectColor);
					position = e.Position;
				}
			}
		}

		public void SetSelectedDate(Activity act)
		{
			if (position > -1)
			{
				MoonCicleDate date = Results[position];
				// When ChartTypes is from 2 to 13 and composite-plus-transit is off, the chart
				// type is reset to 0 and IsNatal is cleared before the date is written.
				if (StaticAstroData.ChartTypes > 1 && StaticAstroData.ChartTypes < 14 && !StaticAstroData.IsCompositPlusTransit)
				{
					StaticAstroData.ChartTypes = 0;
					StaticAstroData.IsNatal = false;
				}
				// IsNatalCountable decides whether the date and its GMT offset go into the
				// birthday fields or into the current-date fields. Leaving the screen afterwards
				// returns to the caller.
				if (StaticAstroData.IsNatalCountable)
				{
					StaticAstroData.PeopleBirthday = date.DateCicleLocal;
					StaticAstroData.PeopleGmt = date.GmtValue;
				}
				else
				{
					StaticAstroData.CurrentDateTime = date.DateCicleLocal;
					StaticAstroData.CurrentGmt = date.GmtValue;
				}

				act.OnBackPressed();
			}
			else
				Toast.MakeText(act, GetString(Resource.String.needselectdate), ToastLength.Short).Show();
		}

		public void SetNotification(Activity act)
		{
			if (position > -1)
			{
				MoonCicleDate date = Results[position];
				var now = DateTime.Now;
				// Only a date still in the future opens the dialog. A past date shows a message
				// with both timestamps, for example "date < now".
				if (now < date.DateCicleLocal)
				{
					SetNotificationDialog formatDialog = new SetNotificationDialog((DateTitle)date, now);
					formatDialog.Show(FragmentManager, "dialog_fragment");
				}
				else
					StaticAstroData.ShowMessage(act, date.DateCicleLocal.ToString() + " < " + now.ToString(), false);
			}
			else
				StaticAstroData.ShowMessage(act, GetString(Resource.String.needselectdate), false);
		}
	}

	public class MoonAspectsFragment : MoonBaseFragment
	{
		/// <summary>
		/// Set by the VoidOfMoonFragment constructor and passed to the aspects adapter, which keeps
		/// the void list in step with the aspects list.
		/// </summary>
		public VoidOfMoonFragment VoidOfCourceMoon { get; set; }

		public override void SetAdapter()
		{
			// An existing adapter is reused, so its cached rows and any appended batches survive
			// reattachment.
			if (adapter == null)
				adapter = new MoonCicleDateAdapter(Activity, Results, VoidOfCourceMoon);

			lv.Adapter = adapter;
			titleId = Resource.String.asp;
		}

		public override List<MoonCicleDate> Results
		{
			get
			{
				if (ResultsMoon == null)
					ResultsMoon = StaticAstroData.Adc.GetAspectesMoon(null);

				return ResultsMoon;
			}
			set
			{
				ResultsMoon = value;
			}
		}
	}

	public class MoonPhasesFragment : MoonBaseFragment
	{
		public override List<MoonCicleDate> Results { get {
				if (ResultsMoon == null)
					ResultsMoon = StaticAstroData.Adc.GetPhasesMoon(null);

				return ResultsMoon;
			} set { ResultsMoon = value; } }

		public override void SetAdapter()
		{
			if (adapter == null)
				adapter = new MoonPhasesAdapter(Activity, Results);

			lv.Adapter = adapter;
			titleId = Resource.String.lunapht;
		}
	}

	public class EclipsesFragment : MoonBaseFragment
	{
		public override List<MoonCicleDate> Results { get {
				if (ResultsMoon == null)
					ResultsMoon = StaticAstroData.Adc.GetEclipses(null);

				return ResultsMoon;
			} set { ResultsMoon = value; } }

		public override void SetAdapter()
		{
			if (adapter == null)
				adapter = new EclipsesAdapter(Activity, Results);

			lv.Adapter = adapter;
			titleId = Resource.String.eclipses;
		}
	}

	public class MoonDaysFragment : MoonBaseFragment
	{
		/// <summary>
		/// Lunar days are kept in their own property rather than ResultsMoon, so ResultsMoon stays
		/// null for this fragment.
		/// </summary>
		protected List<MoonCicleDate> ResultMoonDays { get; set; }

		public override List<MoonCicleDate> Results { get {
				if (ResultMoonDays == null)
					ResultMoonDays = StaticAstroData.Adc.GetMoonDays(null);

				return ResultMoonDays;
			} set { ResultMoonDays = value; } }

		public override void SetAdapter()
		{
			MoonDaysAdapter mda;
			if (adapter == null)
			{
				// The highlight colour is passed in so the adapter can mark the current lunar day
				// while it builds its rows.
				adapter = mda = new MoonDaysAdapter(Activity, Results, selectColor);
			}
			else
				mda = adapter as MoonDaysAdapter;

			lv.Adapter = adapter;
			// Scrolls to the pre-highlighted day. The fragment's own position stays -1 until the
			// user taps a row.
			if (mda != null)
				lv.SetSelection(mda.SelectedIndexDay);

			titleId = Resource.String.cicle;
		}
	}

	public class VoidOfMoonFragment : FragmentView
	{
		private MoonAspectsFragment moonAspFragm;
		private List<string> result;
		/// <summary>
		/// Date of the last aspect with Sign &gt; 0 that had already been loaded; only aspects
		/// after it go into the next void-of-course batch.
		/// </summary>
		private DateTime lastDate;
		private ArrayAdapter<string> adapter;

		public VoidOfMoonFragment(MoonAspectsFragment obj)
		{
			moonAspFragm = obj;
			moonAspFragm.VoidOfCourceMoon = this;
		}

		public void SetLastDate()
		{
			// If no item has Sign > 0, lastDate keeps its earlier value, which starts as
			// DateTime's default.
			var lastDateObj = moonAspFragm.ResultsMoon.LastOrDefault(l => l.Sign > 0);
			if (lastDateObj != null) lastDate = lastDateObj.DateCicle;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			if (view == null)
			{
				ListView lv = new ListView(Activity);
				// Reads the aspects fragment's ResultsMoon field directly, so that list must
				// already have been loaded through the aspects fragment's Results getter.
				result = StaticAstroData.Adc.GetVoidOfMoon(moonAspFragm.ResultsMoon);
				lv.Adapter = adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleListItem1, result);
				// The "show more" entry is added after the results, so its position equals
				// result.Count.
				adapter.Add(GetString(Resource.String.showMoreRes));
				lv.ItemClick += lv_ItemClick;

				view = lv;
			}
			return view;
		}

		protected void lv_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			// The trailing row asks the aspects adapter for more. Its CalcNext calls back into
			// this fragment's CalcNext, so both lists grow together.
			if (e.Position == result.Count)
				moonAspFragm.Adapter.CalcNext();
		}

		public void CalcNext()
		{
			if (result != null)
			{
				// Only aspects after lastDate are passed on, so void periods already listed are
				// not computed again.
				IEnumerable<MoonCicleDate> list = moonAspFragm.ResultsMoon.Where(n => n.DateCicle > lastDate);
				var availableRes = StaticAstroData.Adc.GetVoidOfMoon(list);

				result.AddRange(availableRes);
				// The "show more" entry is removed, the new strings are added, and the entry is
				// added back so it stays last.
				adapter.Remove(GetString(Resource.String.showMoreRes));
				adapter.AddAll(availableRes);
				adapter.Add(GetString(Resource.String.showMoreRes));
			}
		}
	}

	/// <summary>
	/// Base adapter for the lunar lists. It shows one row per date plus a final "show more" row,
	/// caches row views by position in views, and records the last loaded date for paging.
	/// </summary>
	public class MoonBaseAdapter : BaseAdapter<MoonCicleDate>
	{
		protected List<MoonCicleDate> dates;
		protected Activity act;
		/// <summary>
		/// DateCicle of the last item loaded; CalcNext starts its next fetch from here.
		/// </summary>
		protected DateTime nextDate;
		protected Android.Graphics.Color backgoundColor;
		/// <summary>
		/// Row views cached by position. The fragment also reads them to change highlight colours.
		/// Entries can be null for positions that were never drawn.
		/// </summary>
		protected List<View> views = new List<View>();

		public MoonBaseAdapter(Activity context, List<MoonCicleDate> items)
		{
			act = context;
			dates = items;
			if (StaticAstroData.IsDarkMode)
			{
				backgoundColor = Android.Graphics.Color.Black;
			}
			else
			{
				backgoundColor = Android.Graphics.Color.White;
			}
			// With an empty list nextDate keeps its default value.
			SetNextDate(items);
		}

		protected void SetNextDate(List<MoonCicleDate> list)
		{
			var nextDateObj = list.LastOrDefault();
			if (nextDateObj != null)
				nextDate = nextDateObj.DateCicle;
		}

		public List<View> Views { get { return views; } }

		public override long GetItemId(int position) { return position; }

		/// <summary>
		/// The extra index, equal to dates.Count, is the "show more" row, so it has no item and
		/// returns null.
		/// </summary>
		public override MoonCicleDate this[int position] { get { if (position == dates.Count) return null; return dates[position]; } }

		/// <summary>
		/// For example, 10 dates give a Count of 11, and position 10 is the "show more" row.
		/// </summary>
		public override int Count { get { return dates.Count + 1; } }

		public override View GetView(int position, View convertView, ViewGroup parent) { return convertView; }

		protected View GetNextView()
		{
			// The "show more" row is never cached; a new one is built on each request.
			View view = act.LayoutInflater.Inflate(Resource.Layout.midpoint_row_next, null);
			view.FindViewById<TextView>(Resource.Id.txt_txt).Text = act.GetString(Resource.String.showMoreRes);
			view.SetBackgroundColor(backgoundColor);
			return view;
		}

		public virtual void CalcNext() { }
	}

	public class MoonCicleDateAdapter : MoonBaseAdapter
	{
		private VoidOfMoonFragment voidOfMoonFragm;

		public MoonCicleDateAdapter(Activity context, List<MoonCicleDate> items, VoidOfMoonFragment fragm) : base(context, items)
		{
			voidOfMoonFragm = fragm;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			View view;
			if (position == dates.Count)
			{
				view = GetNextView();
			}
			else if (position < views.Count && views[position] != null) { view = views[position]; }
			else
			{
				MoonCicleDate mcd = dates[position];
				view = act.LayoutInflater.Inflate(Resource.Layout.pl_list_view_row, null);
				view.SetBackgroundColor(backgoundColor);

				if (mcd.AspectSymvol > 0){
					view.FindViewById<ImageView>(Resource.Id.img_symbol_mtrx).SetImageResource(mcd.AspectSymvol);
				}
				else
					view.FindViewById<ImageView>(Resource.Id.img_symbol_mtrx).Visibility = ViewStates.Gone;

				view.FindViewById<ImageView>(Resource.Id.img_symbol_mark).SetImageResource(mcd.PlanetSymvol);
				view.FindViewById<TextView>(Resource.Id.txt_col_02).Text = mcd.DateShow;
				view.FindViewById<TextView>(Resource.Id.txt_col_03).Text = mcd.GmtValueShow;

				// The list is padded with nulls so rows can be stored out of order. For example,
				// with views.Count 3 and position 5, three nulls are added to make the count 6,
				// and then index 5 is set.
				while (views.Count <= position)
					views.Add(null);
				views[position] = view;
			}
			

			return view;
		}

		public override void CalcNext()
		{
			// SetLastDate runs before the new aspects are appended, so lastDate marks the end of
			// the batch the void list has already covered.
			if (voidOfMoonFragm != null)
				voidOfMoonFragm.SetLastDate();

			// nextDate is moved to the new batch's last date before the items are added. An empty
			// batch leaves it unchanged.
			var list = StaticAstroData.Adc.GetAspectesMoon(nextDate);
			SetNextDate(list);
			dates.AddRange(list);
			NotifyDataSetChanged();

			if (voidOfMoonFragm != null)
				voidOfMoonFragm.CalcNext();
		}
	}

	/// <summary>
	/// Reuses the phase row drawing from MoonPhasesAdapter; only the data source for the next batch
	/// differs.
	/// </summary>
	public class EclipsesAdapter : MoonPhasesAdapter
	{
		public EclipsesAdapter(Activity context, List<MoonCicleDate> items) : base(context, items)
		{
		}

		public override void CalcNext()
		{
			var list = StaticAstroData.Adc.GetEclipses(nextDate);
			SetNextDate(list);
			dates.AddRange(list);
			NotifyDataSetChanged();
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			return base.GetView(position, convertView, parent);
		}
	}

	public class MoonPhasesAdapter : MoonBaseAdapter
	{
		public MoonPhasesAdapter(Activity context, List<MoonCicleDate> items) : base(context, items)
		{
		}

		public override void CalcNext()
		{
			var list = StaticAstroData.Adc.GetPhasesMoon(nextDate);
			SetNextDate(list);
			dates.AddRange(list);
			NotifyDataSetChanged();
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			View view;
			if (position == dates.Count)
			{
				view = GetNextView();
			}
			else if (position < views.Count && views[position] != null) { view = views[position]; }
			else
			{
				MoonCicleDate mcd = dates[position];
				view = act.LayoutInflater.Inflate(Resource.Layout.pl_list_view_row_1, null);
				view.SetBackgroundColor(backgoundColor);
				// A Number of -1 or less marks an entry drawn with the planet symbol; any other
				// value uses the phase symbol.
				if (mcd.Number > -1)
				{
					view.FindViewById<ImageView>(Resource.Id.img_symbol).SetImageResource(mcd.PhaseSymvol);
				}
				else
					view.FindViewById<ImageView>(Resource.Id.img_symbol).SetImageResource(mcd.PlanetSymvol);

				view.FindViewById<TextView>(Resource.Id.txt_col_02).Text = mcd.DateShow;
				view.FindViewById<TextView>(Resource.Id.txt_col_03).Text = mcd.GmtValueShow;

				while (views.Count <= position)
					views.Add(null);
				views[position] = view;
			}

			return view;
		}
	}

	public class MoonDaysAdapter : MoonBaseAdapter
	{
		public MoonCicleDate SelectedCicleDate { get; private set; }
		public int SelectedIndexDay { get; private set; }

		/// <summary>
		/// Prebuilds rows for every date earlier than the reference date, which is the birthday in
		/// natal mode and the current date otherwise. The views list only matches item positions
		/// when those earlier dates come first in items.
		/// </summary>
		public MoonDaysAdapter(Activity context, List<MoonCicleDate> items, Android.Graphics.Color selectColor) : base(context, items)
		{
			DateTime dtSelect = StaticAstroData.IsNatalCountable ? StaticAstroData.PeopleBirthday : StaticAstroData.CurrentDateTime;
			var currList = items.Where(d => d.DateCicleLocal < dtSelect);
			foreach (var mcd in currList)
			{
				View currView;

				// Entries without a Zodiak become header rows showing the day number; the others
				// show their sign icon.
				if (mcd.Zodiak == null)
				{
					currView = act.LayoutInflater.Inflate(Resource.Layout.midpoint_header_third, null);
					currView.FindViewById<TextView>(Resource.Id.txt_tetex).Text = mcd.Day.ToString();
				}
				else
				{
					currView = act.LayoutInflater.Inflate(Resource.Layout.pl_list_view_row_1, null);
					currView.FindViewById<ImageView>(Resource.Id.img_symbol).SetImageResource(mcd.Sign);
				}
				currView.SetBackgroundColor(backgoundColor);

				currView.FindViewById<TextView>(Resource.Id.txt_col_02).Text = mcd.DateShow;
				currView.FindViewById<TextView>(Resource.Id.txt_col_03).Text = mcd.GmtValueShow;

				views.Add(currView);
			}

			// The last day entry (Day > 0) before the reference date is highlighted in
			// selectColor, and its index is found with IndexOf. If none exists, SelectedIndexDay
			// stays 0.
			SelectedCicleDate = currList.LastOrDefault(d => d.Day > 0);
			if (SelectedCicleDate != null)
			{
				SelectedIndexDay = items.IndexOf(SelectedCicleDate);
				if (SelectedIndexDay > -1)
					views[SelectedIndexDay].SetBackgroundColor(selectColor);
			}
		}

		public override void CalcNext()
		{
			var list = StaticAstroData.Adc.GetMoonDays(nextDate);
			SetNextDate(list);
			dates.AddRange(list);
			NotifyDataSetChanged();
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			View view;
			if (position == dates.Count)
			{
				view = GetNextView();
			}
			else if (position < views.Count && views[position] != null) { view = views[position]; }
			else
			{
				MoonCicleDate mcd = dates[position];
				if (mcd.Zodiak == null)
				{
					view = act.LayoutInflater.Inflate(Resource.Layout.midpoint_header_third, null);
					view.FindViewById<TextView>(Resource.Id.txt_tetex).Text = mcd.Day.ToString();
				}
				else
				{
					view = act.LayoutInflater.Inflate(Resource.Layout.pl_list_view_row_1, null);
					view.FindViewById<ImageView>(Resource.Id.img_symbol).SetImageResource(mcd.Sign);
				}
				view.SetBackgroundColor(backgoundColor);

				view.FindViewById<TextView>(Resource.Id.txt_col_02).Text = mcd.DateShow;
				view.FindViewById<TextView>(Resource.Id.txt_col_03).Text = mcd.GmtValueShow;

				while (views.Count <= position)
					views.Add(null);
				views[position] = view;
			}

			return view;
		}
	}
}
