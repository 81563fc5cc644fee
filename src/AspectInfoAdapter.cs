/*
 * Builds and shows a list of aspect rows for an Android ListView. The rows come from the static
 * aspect lists in StaticAstroData, and each row is produced by GetVisualisation. Each constructor
 * applies a different filter: all aspects, one named instance, a pair of instances, or one house
 * setting. In a dual chart the rows from ListAspectInfo2 come before those from ListAspectInfo.
 * Row views are inflated once per position and cached in views. Ordering and selection therefore
 * both work by position, so anything that reorders the rows must also clear the cache and the
 * selection. Selecting a row highlights it and opens the interpretation screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Util;
using Android.Graphics.Drawables;
using Android.Graphics;

namespace AstrologicalChartsPro
{
	public class AspectInfoAdapter : BaseAdapter<RowAspectInfo>
	{
		Activity act;
		List<RowAspectInfo> aspRows;
		/// <summary>
		/// Holds the rows in the order they were built, before any sorting. OrderBy(...).ToList()
		/// creates a new list, so this one is left unsorted and SetOrder can restore it. Only the
		/// first constructor sets it. With the other constructors it stays null, and unticking the
		/// orb order keeps the current order.
		/// </summary>
		List<RowAspectInfo> aspRowsTemp = null;
		Color backgroundColor;
		Color selectColor;

		public List<RowAspectInfo> AspectRows{
			get{
				return aspRows;
			}
		}

		/// <summary>
		/// A value of -1 means no row is selected, and SelectedObject then returns null.
		/// </summary>
		int selectedIndex = -1;
		/// <summary>
		/// Cached row views, where the index is the row position. Positions that have not been
		/// rendered yet hold null.
		/// </summary>
		List<View> views = new List<View>();

		/// <summary>
		/// Loads every aspect. Only this constructor sets the colours and aspRowsTemp. With byOrb
		/// set, it sorts by Orb alone and never by date, unlike SetOrder.
		/// </summary>
		public AspectInfoAdapter(Activity context, bool byOrb) : base ()
		{
			act = context;

			aspRows = new List<RowAspectInfo> ();

			if (StaticAstroData.IsDualChart14) {
				foreach (var asp in StaticAstroData.ListAspectInfo2) {
					aspRows.Add (asp.GetVisualisation (null));
				}
			}
			foreach (var asp in StaticAstroData.ListAspectInfo) {
				aspRows.Add (asp.GetVisualisation (null));
			}

			// Captured before sorting, so it keeps the build order.
			aspRowsTemp = aspRows;

			if (byOrb == true) 
			{
				aspRows = aspRows.OrderBy (o => o.Orb).ToList ();
			}
		
			if (StaticAstroData.IsDarkMode) {
				backgroundColor = Color.Black;
				selectColor = Color.DarkGray;
			} else {
				backgroundColor = Color.White;
				selectColor = Color.LightGray;
			}

		}

		/// <summary>
		/// The cached views and the selected index are tied to positions, so both are dropped
		/// before reordering. Otherwise old views would show rows that now sit at other positions.
		/// </summary>
		public void SetOrder(bool byOrb)
		{
			views.Clear ();
			selectedIndex = -1;
			if (byOrb == true) 
			{
				// DateTime.MinValue means "no date". Once any row has a computed date, the rows
				// are sorted by date instead of by orb.
				if (aspRows.Any (a => a.AspectGmtDate > DateTime.MinValue)) {
					aspRows = aspRows.OrderBy (o => o.AspectGmtDate).ToList ();
				} else {
					aspRows = aspRows.OrderBy (o => o.Orb).ToList ();
				}
			} else {
				if (aspRowsTemp != null) {
					aspRows = aspRowsTemp;
				}
			}

		}

		/// <summary>
		/// Keeps only the aspects that involve the given instance, and passes that instance on to
		/// GetVisualisation.
		/// </summary>
		public AspectInfoAdapter(Activity context, SkyInstanceNameValue inst) : base ()
		{
			act = context;

			aspRows = new List<RowAspectInfo> ();

			if (StaticAstroData.IsDualChart14) {
				foreach (var asp in StaticAstroData.ListAspectInfo2) {
					if (asp.IsEqualInstance (inst)) {
						aspRows.Add (asp.GetVisualisation (inst));
					}
				}
			}
			foreach (var asp in StaticAstroData.ListAspectInfo) {
				if (asp.IsEqualInstance (inst)) {
					aspRows.Add (asp.GetVisualisation (inst));
				}
			}

		}

		/// <summary>
		/// Keeps the aspects that match through IsEqualInstances, and builds each row with a null
		/// instance.
		/// </summary>
		public AspectInfoAdapter(Activity context, SkyInstance inst) : base ()
		{
			act = context;

			aspRows = new List<RowAspectInfo> ();

			if (StaticAstroData.IsDualChart14) {
				foreach (var asp in StaticAstroData.ListAspectInfo2) {
					if (asp.IsEqualInstances (inst)) {
						aspRows.Add (asp.GetVisualisation (null));
					}
				}
			}
			foreach (var asp in StaticAstroData.ListAspectInfo) {
				if (asp.IsEqualInstances (inst)) {
					aspRows.Add (asp.GetVisualisation (null));
				}
			}

		}

		/// <summary>
		/// Keeps only the aspects that match the given house setting.
		/// </summary>
		public AspectInfoAdapter(Activity context, HouseSetting inst) : base ()
		{
			act = context;

			aspRows = new List<RowAspectInfo> ();

			if (StaticAstroData.IsDualChart14) {
				foreach (var asp in StaticAstroData.ListAspectInfo2) {
					if (asp.IsEqualHouse (inst)) {
						aspRows.Add (asp.GetVisualisation (null));
					}
				}
			}
			foreach (var asp in StaticAstroData.ListAspectInfo) {
				if (asp.IsEqualHouse (inst)) {
					aspRows.Add (asp.GetVisualisation (null));
				}
			}

		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override RowAspectInfo this [int position]  // indexer declaration
		{
			get { return aspRows[position]; }
		}

		public override int Count
		{
			get { return aspRows.Count; }
		}


		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// Returns the cached view and ignores convertView. Views are stored at their own
			// position, so views[i] matches row i.
			if (views.Count > position && views [position] != null) {
				return views [position];
			}

			var dataunit = aspRows [position];

			// A fresh view is inflated for every new position, and that view is then cached for
			// good.
			View view = act.LayoutInflater.Inflate(Resource.Layout.listaspects_row, null);

			view.SetBackgroundColor (backgroundColor);

			ImageView aspIcon1 = view.FindViewById<ImageView>(Resource.Id.aspIcon1);
			aspIcon1.SetImageResource(dataunit.ResObject1);

			// A row shows either the aspect symbol icon or the coloured tag text, and the other
			// one is hidden.
			if (string.IsNullOrEmpty (dataunit.AspectTag)) {
				ImageView aspIcon = view.FindViewById<ImageView>(Resource.Id.aspIcon);
				aspIcon.SetImageResource(dataunit.AspectSymvol);
				view.FindViewById<TextView>(Resource.Id.aspTag).Visibility = ViewStates.Gone;
			} else {
				view.FindViewById<ImageView>(Resource.Id.aspIcon).Visibility = ViewStates.Gone;
				var aspTag = view.FindViewById<TextView>(Resource.Id.aspTag);
				aspTag.Text = dataunit.AspectTag;
				aspTag.SetTextColor(dataunit.ColorBrush);
			}

			// When there is no second instance, the second object is shown as text, in blue when
			// HouseSecond is set. Otherwise it is shown as an icon.
			if (dataunit.Instance2 == null) {
				view.FindViewById<ImageView>(Resource.Id.aspIcon2).Visibility = ViewStates.Gone;
				var aspName2 = view.FindViewById<TextView>(Resource.Id.aspName2);
				aspName2.Text = dataunit.NameObject2;
				if (dataunit.HouseSecond == true) {
					aspName2.SetTextColor(Color.Blue);
				}
			} else {
				ImageView aspIcon2 = view.FindViewById<ImageView>(Resource.Id.aspIcon2);
				aspIcon2.SetImageResource(dataunit.ResObject2);
				view.FindViewById<TextView>(Resource.Id.aspName2).Visibility = ViewStates.Gone;
			}

			TextView txtDate1 = view.FindViewById<TextView>(Resource.Id.aspDate);
			txtDate1.Text = dataunit.DateWork;

			TextView txtAsp = view.FindViewById<TextView>(Resource.Id.aspValue);
			txtAsp.Text = dataunit.AspectValue;

			// The end of the period is filled in only for rows that have one.
			if (dataunit.PeriodDateWork != null) {
				var periodTo = view.FindViewById<TextView>(Resource.Id.aspDate2);
				periodTo.Visibility = ViewStates.Visible;
				periodTo.Text = dataunit.PeriodDateWork;
			}

			// Pads the cache with nulls so that any position can be stored. For example, with
			// Count 2 and position 5, nulls are added at 2 to 5, and then slot 5 is replaced.
			while (views.Count <= position) {
				views.Add (null);
			}
			views [position] = view;

			return view;
		}

		/// <summary>
		/// Hands the selected row's ids, the row itself and all interpretable rows to
		/// InterpretationsActivity through its static fields. These are set before the activity
		/// starts so that it can read them. Rows without ids or interpretation get a toast instead.
		/// </summary>
		void GoToInterpretation() {

			// return aspection instance.
			var aspObj = SelectedObject;
			if (aspObj != null) {

				List<IdTitle> ids = aspObj.GetIdsList ();

				if (ids != null && aspObj.AllowInterp) {
					InterpretationsActivity.ListIdTitle = ids;
					InterpretationsActivity.SelectedObject = aspObj;
					InterpretationsActivity.ListObjects = aspRows.Where (a => a.AllowInterp == true)
						.Select(s => s as IGetIdsList).ToList ();
					act.StartActivity(typeof(InterpretationsActivity));
				} else {
					Toast.MakeText(act, act.GetString(Resource.String.interpret_nodata), ToastLength.Long).Show();
				}


			}
		}

		public RowAspectInfo SelectedObject {
			get {
				if (selectedIndex > -1) {
					return aspRows[selectedIndex];
				} else {
					return null;
				}
			}
		}

		/// <summary>
		/// Needs views[index] to have been created already by GetView, which holds for rows the
		/// user has clicked. It clears the previous highlight before setting the new one.
		/// </summary>
		public void SetSelection(int index)
		{
			if (selectedIndex > -1) {
				views [selectedIndex].SetBackgroundColor (backgroundColor);
			}

			views [index].SetBackgroundColor (selectColor);

			selectedIndex = index;

			GoToInterpretation ();
		}

		public int SelectedIndex {
			get {
				return selectedIndex;
			}
			set {
				selectedIndex = value;
			}
		}

		public List<View> Views {
			get {
				return views;
			}
		}

	}

}
