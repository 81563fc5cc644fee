/*
 * Adapts the list of used sky objects to rows showing value, planet and zodiac icons, house and
 * symbol, and tracks one selected row. The constructor picks its source list once: the first
 * chart's list ordered by value, the second chart's list, or the first chart's list. GetView
 * caches each row's view by position. SetSelection uses that cache to move the highlight, then
 * hands the selection to InterpretationsActivity through static fields.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using Android.Views;
using Android.App;
using Android.Graphics;
using Android.Content;

namespace AstrologicalChartsPro
{
	public class ObjectDetailedInfoAdapter : BaseAdapter<ObjectDetailedInfo>
	{
		protected Activity act;

		public List<ObjectDetailedInfo> Objects => objects;

		public List<View> Views => views;

		protected List<ObjectDetailedInfo> objects = new List<ObjectDetailedInfo>();
		List<View> views = new List<View>();

		/// <summary>
		/// -1 means nothing is selected; SelectedObject returns null in that case.
		/// </summary>
		int selectedIndex = -1;

		/// <summary>
		/// Set from the second flag; makes the row texts blue so the second chart's rows stand
		/// apart.
		/// </summary>
		bool isBlue;

		Color backgroundColor;
		Color selectColor;

		public ObjectDetailedInfoAdapter(Activity context, bool second = false, bool ordered = false)
		{
			act = context;
			isBlue = second;
			// ordered is checked first. With ordered and second both true, the rows list the first
			// chart's objects sorted by Value but are still coloured blue.
			if (ordered) {
				objects.AddRange (SkyInstanceNameValue.ListInstanceUse.OrderBy (o => o.Value).Select (o => new ObjectDetailedInfo (o)));
			} else if (second) {
				objects.AddRange (SkyInstanceNameValue2.ListInstanceUse2.Select (o => new ObjectDetailedInfo (o)));
			} else {
				objects.AddRange (SkyInstanceNameValue.ListInstanceUse.Select (o => new ObjectDetailedInfo (o)));
			}


			// The normal and highlighted row colours follow dark mode as read at construction.
			if (StaticAstroData.IsDarkMode) {
				backgroundColor = Color.Black;
				selectColor = Color.DarkGray;
			} else {
				backgroundColor = Color.White;
				selectColor = Color.LightGray;
			}
		}
		public override long GetItemId(int position)
		{
			return position;
		}
		public override ObjectDetailedInfo this[int position] {
			get { return objects[position]; }
		}
		public override int Count {
			get { return objects.Count; }
		}
		/// <summary>
		/// The index must already have a cached view from GetView, because both the old and the new
		/// row are recoloured through the views list.
		/// </summary>
		public void SetSelection(int index)
		{
			if (selectedIndex > -1) {
				views[selectedIndex].SetBackgroundColor (backgroundColor);
			}
			views[index].SetBackgroundColor(selectColor);
			selectedIndex = index;
			// Every selection, including reselecting the same row, tries to open the
			// interpretations screen.
			GoToInterpretation ();
		}
		void GoToInterpretation()
		{
			var o = SelectedObject;
			// Opens nothing when no row is selected, when the object disallows interpretation, or
			// when it returns no id list.
			if (o != null && o.AllowInterp) {
				var ids = o.GetIdsList ();
				if (ids != null) {
					// Data travels through static fields, which are set before StartActivity so
					// the new activity finds them.
					InterpretationsActivity.ListIdTitle = ids;
					InterpretationsActivity.SelectedObject = o;
					// Any element that is not an IGetIdsList becomes a null entry through the as
					// cast.
					InterpretationsActivity.ListObjects = objects.Select (s => s as IGetIdsList).ToList ();
					act.StartActivity (typeof(InterpretationsActivity));
				}
			}
		}
		public int SelectedIndex => selectedIndex;

		public ObjectDetailedInfo SelectedObject {
			get {
				if (selectedIndex > -1) {
					return objects [selectedIndex];
				} else {
					return null;
				}
			}
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// Views are returned from the cache by position.
			if (views.Count > position && views [position] != null) {
				return views [position];
			}
			ObjectDetailedInfo o = objects[position];
			//using a layout we have built
			View view = act.LayoutInflater.Inflate (Resource.Layout.ObjectDetailedInfo, null);
			view.SetBackgroundColor(backgroundColor);
			TextView t0 = view.FindViewById<TextView>(Resource.Id.t0);
			t0.Text = o.Value;
			view.FindViewById<ImageView> (Resource.Id.iconP).SetImageResource (o.PlanetResId);
			view.FindViewById<ImageView> (Resource.Id.iconV).SetImageResource (o.ZodResId);
			TextView t1 = view.FindViewById<TextView>(Resource.Id.t1);
			t1.Text = o.ValueFull;
			TextView t2 = view.FindViewById<TextView>(Resource.Id.t2);
			t2.Text = o.HouseNumber;
			TextView t3 = view.FindViewById<TextView>(Resource.Id.t3);
			t3.Text = o.SymbolR;

			if (isBlue) {
				t0.SetTextColor (Color.Blue);
				t1.SetTextColor (Color.Blue);
				t2.SetTextColor (Color.Blue);
				t3.SetTextColor (Color.Blue);
			}
			// Pads the cache with nulls so positions can be filled in any order. For example,
			// building position 5 first leaves slots 0 to 4 null.
			while (views.Count <= position)
				views.Add (null);
			views [position] = view;
			return view;
		}
	}
}
