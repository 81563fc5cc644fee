/*
 * Shows each natal as a list row with a photo or a zodiac icon, its name and its formatted date,
 * and highlights one selected row. Rows are inflated once per position and kept in a dictionary;
 * `GetView` returns the stored view instead of reusing `convertView`. `SetSelection` repaints only
 * the stored rows. `ApplyDataSetChange` replaces the list and drops every stored row so the next
 * `GetView` calls build fresh ones.
 */
using System;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using Android.Graphics;
using Android.App;
using Android.Net;
using System.Linq;

namespace AstrologicalChartsPro
{
	public class NatalAdapter : BaseAdapter<Natal>
	{
		protected List<Natal> natals;
		protected Activity act;
		/// <summary>
		/// Both colours are fixed in the constructor from `StaticAstroData.IsDarkMode`, so a later
		/// theme switch only takes effect in a new adapter.
		/// </summary>
		private Color backgroundColor, selectionColor;
		/// <summary>
		/// Resolved once, when the type is first used, from the platform's personal folder.
		/// </summary>
		public static readonly string PhotoFolder = System.Environment.GetFolderPath(
																System.Environment.SpecialFolder.Personal);
		/// <summary>
		/// Key is the list position and value is the row inflated for it; entries stay until
		/// `ApplyDataSetChange` clears them.
		/// </summary>
		protected Dictionary<int, View> dictViews = new Dictionary<int, View>();

		public Dictionary<int, View> DictViews => dictViews;

		/// <summary>
		/// Starts at 0, so the first row is painted with `selectionColor` until `SetSelection` is
		/// called.
		/// </summary>
		private int selectedIndex;

		public NatalAdapter(Activity context, List<Natal> items) : base()
		{
			this.act = context;
			natals = items;
			if (StaticAstroData.IsDarkMode)
			{
				backgroundColor = Android.Graphics.Color.Black;
				selectionColor = Android.Graphics.Color.DarkGray;
			}
			else
			{
				backgroundColor = Android.Graphics.Color.White;
				selectionColor = Android.Graphics.Color.Yellow;
			}
		}

		public int SelectedIndex => selectedIndex;
		/// <summary>
		/// Every stored row is first reset to the background colour, then row n is highlighted if
		/// it is stored. A row not yet built is still highlighted later, because `GetView` compares
		/// its position with `selectedIndex`.
		/// </summary>
		public void SetSelection(int n)
		{
			this.selectedIndex = n;
			if (dictViews.Any())
			{
				foreach (var b in dictViews)
					b.Value.SetBackgroundColor(backgroundColor);
				if (dictViews.ContainsKey(n))
					dictViews[n].SetBackgroundColor(selectionColor);
			}
		}

		/// <summary>
		/// The cache must be cleared before `NotifyDataSetChanged`, or `GetView` would return rows
		/// built from the old list. The old views are captured first so they can be disposed once
		/// the list view has moved to the new rows.
		/// </summary>
		public void ApplyDataSetChange(List<Natal> items)
		{
			this.natals = items;
			var lstView = dictViews.Select(s => s.Value).ToList();
			dictViews.Clear();
			NotifyDataSetChanged();
			foreach (var v in lstView)
				v.Dispose();
		}

		#region implemented abstract members of BaseAdapter

		/// <summary>
		/// The id is the position, so it changes whenever the list is reordered or filtered.
		/// </summary>
		public override long GetItemId(int position)
		{
			return position;
		}

		public override Natal this[int position]
		{
			get { return this.natals[position]; }
		}

		public override int Count
		{
			get { return this.natals.Count; }
		}

		/// <summary>
		/// Photo rule: a non-empty `PhotoPath` with a non-null `PhotoFileUri` shows the photo and
		/// hides the icon. Otherwise the photo is hidden and the zodiac icon is shown, or hidden
		/// too when `NatalZodiac` is null.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			if (dictViews.ContainsKey(position))
				return dictViews[position];

			Natal c = this.natals[position];
			View v = act.LayoutInflater.Inflate(Resource.Layout.row_natals, null);
			ImageView zodiac = v.FindViewById<ImageView>(Resource.Id.imgZodiac);
			ImageView pic = v.FindViewById<ImageView>(Resource.Id.imgPicture);
			if (!string.IsNullOrEmpty(c.PhotoPath))
			{
				Android.Net.Uri u = c.PhotoFileUri;
				if (u == null)
				{
					Zodiac z = c.NatalZodiac;
					pic.Visibility = Android.Views.ViewStates.Gone;
					if (z != null)
					{
						zodiac.SetImageResource(z.ResourceId);
					}
					else
						zodiac.Visibility = Android.Views.ViewStates.Gone;
				}
				else
				{
					zodiac.Visibility = Android.Views.ViewStates.Gone;
					pic.SetImageURI(u);
				}
			}
			else
			{
				Zodiac z = c.NatalZodiac;
				pic.Visibility = Android.Views.ViewStates.Gone;
				if (z != null)
				{
					zodiac.SetImageResource(z.ResourceId);
				}
				else
					zodiac.Visibility = Android.Views.ViewStates.Gone;
			}
			TextView tName = v.FindViewById<TextView>(Resource.Id.editName);
			tName.Text = c.Name;
			TextView tDate = v.FindViewById<TextView>(Resource.Id.editDateTime);
			tDate.Text = StaticAstroData.ToStringDateWeekTime(c.DateTimeValue);
			if (position == selectedIndex)
				v.SetBackgroundColor(selectionColor);
			else
				v.SetBackgroundColor(backgroundColor);
			// This cannot collide with an existing key, because a stored position returns at the
			// top.
			dictViews.Add(position, v);
			return v;
		}

		#endregion
	}
}
