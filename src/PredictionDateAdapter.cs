/*
 * A list adapter for aspect predictions that builds and caches one row per position, tracks a
 * single selected index, and acts on the selected entry. After a row is selected through
 * SetSelection, SetPeriodAspect can add a line under that row and fill it with the aspect's date
 * interval, computed on a background thread. GoToInterpretation opens the interpretation screen
 * for the same entry. The cache, selectedIndex and the row Tag are the shared state these methods
 * depend on.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro
{
	public class PredictionDateAdapter : BaseAdapter<AspectDual>
	{
		List<AspectDual> items;
		Activity act;

		private Dictionary<int, View> dictView = new Dictionary<int, View>();

		/// <summary>
		/// -1 means nothing is selected. SelectedObject, SetPeriodAspect and the SetSelection
		/// repaint all test for it.
		/// </summary>
		private int selectedIndex = -1;
		private Color backgroundColor;
		private Color selectColor;

		public PredictionDateAdapter(Activity context, List<AspectDual> list)
		{
			act = context;
			items = list;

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

		public override AspectDual this[int position] 
		{
			get { return items[position]; }
		}

		public override int Count 
		{
			get { return items.Count; }
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			if (dictView.ContainsKey (position)) 
			{
				return dictView[position];
			}

			var item = items [position];
			View view = act.LayoutInflater.Inflate (Resource.Layout.PredictionItem, null);

			view.SetBackgroundColor (backgroundColor);

			view.FindViewById<ImageView> (Resource.Id.TranzitPlanetIcon).SetImageResource (item.TranzitResId);

			// A positive value is treated as an image resource, and the text view is hidden.
			// Otherwise the aspect is shown as coloured text and the image is hidden.
			if (item.AspectSymvol > 0)
			{
				view.FindViewById<ImageView>(Resource.Id.AspectSymvol).SetImageResource(item.AspectSymvol);
				view.FindViewById<TextView>(Resource.Id.AspectText).Visibility = ViewStates.Gone;
			}
			else
			{
				view.FindViewById<ImageView>(Resource.Id.AspectSymvol).Visibility = ViewStates.Gone;
				var aspectText = view.FindViewById<TextView>(Resource.Id.AspectText);
				aspectText.Text = item.AspectTag;
				aspectText.SetTextColor (item.AspectColor);
			}

			// With no house symbol the natal planet icon is shown. Otherwise the house symbol
			// replaces it as text.
			if (string.IsNullOrEmpty(item.HomeSymvol))
			{
				view.FindViewById<ImageView>(Resource.Id.NatalPlanetIcon).SetImageResource(item.NatalResId);
				view.FindViewById<TextView>(Resource.Id.NatalText).Visibility = ViewStates.Gone;
			}
			else
			{
				view.FindViewById<ImageView>(Resource.Id.NatalPlanetIcon).Visibility = ViewStates.Gone;
				view.FindViewById<TextView>(Resource.Id.NatalText).Text = item.HomeSymvol;
			}

			view.FindViewById<TextView> (Resource.Id.DateText).Text = item.DateWork;

			dictView.Add (position, view);

			return view;
		}

		/// <summary>
		/// Does work only once per selected row: the row's Tag marks that the extra line was
		/// already added. Later calls, a missing cache entry or no selection all return null.
		/// </summary>
		public async Task<string> SetPeriodAspect(bool noNatal)
		{
			if (selectedIndex > -1)
			{
				if (dictView.ContainsKey(selectedIndex)) 
				{
					var view = dictView[selectedIndex];
					if (null == view.Tag)
					{
						var tv = new TextView (act);
						view.Tag = tv;
						// When the row is not a LinearLayout, the TextView is still created and
						// written to but never appears on screen.
						var parent = view as LinearLayout;
						if (null != parent)
						{
							StaticAstroData.SetTextColor (tv);
							tv.SetPadding (4, 0, 0, 4);
							tv.SetTextSize (Android.Util.ComplexUnitType.Sp, 14f);
							tv.Text = "..... - .....";
							parent.AddView (tv);
						}

						AspectDual item = items[selectedIndex];

						string dateInterval;
						// noNatal chooses between the two orb-date calculations. Both run off the
						// UI thread, and the await returns here before the TextView is touched.
						if (noNatal)
							dateInterval = await Task.Run(() => StaticAstroData.Adc.GetAspectOrbDates (item));
						else
							dateInterval = await Task.Run(() => StaticAstroData.Adc.GetAspectOrbDates2 (item));

						// An empty or null interval leaves the placeholder text in place, but that
						// value is still returned.
						if (!string.IsNullOrEmpty (dateInterval))
						{
							tv.Text = dateInterval;
						}

						return dateInterval;
					}
				}
			}
			else
			{
				Toast.MakeText(act, act.GetString(Resource.String.NotSelectItemToast), ToastLength.Short).Show();
			}

			return null;
		}

		public void GoToInterpretation()
		{
			var item = SelectedObject;

			if (item != null)
			{
				var idTitle = item.AspIdTitle;
				var list = new List<IdTitle>();
				list.Add (idTitle);
				InterpretationsActivity.ListIdTitle = list;
				act.StartActivity (typeof(InterpretationsActivity));
			}
			else 
			{
				Toast.MakeText(act, act.GetString(Resource.String.NotSelectItemToast), ToastLength.Long).Show();
			}
		}

		public AspectDual SelectedObject
		{
			get 
			{
				if (selectedIndex > -1)
				{
					return items [selectedIndex];
				}

				return null;
			}
		}

		/// <summary>
		/// Both the old and the new index must already be in dictView, because the dictionary
		/// indexer throws KeyNotFoundException for a position whose row was never built.
		/// </summary>
		public void SetSelection(int index)
		{
			if (selectedIndex > -1)
				dictView [selectedIndex].SetBackgroundColor (backgroundColor);
			
			dictView[index].SetBackgroundColor (selectColor);
			selectedIndex = index;
		}

		/// <summary>
		/// The setter changes the index without repainting any row, unlike SetSelection.
		/// </summary>
		public int SelectedIndex
		{
			get { return selectedIndex; } set { selectedIndex = value; }
		}
	}
}
