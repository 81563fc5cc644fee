/*
 * A list adapter for sign or house change entries that builds one row per position, keeps every
 * built row in a cache keyed by position, and never rebuilds it. GetView picks one of two row
 * layouts for each entry, and SetSelection repaints the cached rows so that only the chosen one
 * shows the highlight colour.
 */
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.Text;
using Android.Widget;
using Android.Views;

namespace AstrologicalChartsPro
{
	public class IntegresDateAdapter : BaseAdapter<IntegresDate>
	{
		protected List<IntegresDate> dates;
		protected Activity act;

		private Color backgroundColor;
		private Color selectColor;

		public void SetSelection(int index)
		{
			// Only rows already in the cache get repainted. A row built after this call starts
			// with backgroundColor, even when it is at the selected index.
			foreach (var item in dictView)
			{
				if (item.Key == index)
				{
					item.Value.SetBackgroundColor (selectColor);
				}
				else
				{
					item.Value.SetBackgroundColor (backgroundColor);
				}
			}
		}

		/// <summary>
		/// Rows keyed by list position. GetView ignores convertView, so each position keeps its own
		/// view for the adapter's whole lifetime.
		/// </summary>
		protected Dictionary<int, View> dictView = new Dictionary<int, View> ();

		public IntegresDateAdapter(Activity context, List<IntegresDate> items)
		{
			act = context;
			dates = items;

			if (StaticAstroData.IsDarkMode)
			{
				backgroundColor = Color.Black;
				selectColor = Color.DarkGray;
			}
			else
			{
				backgroundColor = Color.White;
				selectColor = Color.LightGray;
			}
		}

		public override long GetItemId (int position)
		{
			return position;
		}

		public override IntegresDate this[int position] 
		{
			get { return dates [position]; }
		}

		public override int Count 
		{
			get { return dates.Count; }
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			View view;

			if (dictView.ContainsKey (position)) 
			{
				view = dictView[position];
			}
			else
			{
				var item = dates [position];

				// An entry with no house symbol gets the zodiac layout with an image. Otherwise it
				// gets the house layout, which shows the symbol as text.
				if (string.IsNullOrEmpty (item.HouseSymvol))
				{
					view = act.LayoutInflater.Inflate (Resource.Layout.SignChangesItem, null);
					view.FindViewById<ImageView> (Resource.Id.zodSymvol).SetImageResource (item.ZodSymvol);
				}
				else
				{
					view = act.LayoutInflater.Inflate (Resource.Layout.SignChangesItemHouse, null);
					view.FindViewById<TextView> (Resource.Id.house).Text = item.HouseSymvol;
				}
				view.SetBackgroundColor (backgroundColor);

				view.FindViewById<TextView> (Resource.Id.date).Text = item.DateShow;
				view.FindViewById<TextView> (Resource.Id.gmt).Text = item.GmtValueShow;
				view.FindViewById<TextView> (Resource.Id.retrograde).Text = item.IsRetrograde;

				dictView.Add (position, view);
			}

			return view;
		}
	}
}
