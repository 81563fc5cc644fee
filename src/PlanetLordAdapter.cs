/*
 * Builds one list of two blocks over the zodiac signs: each sign's lord picked from
 * SkyInstance.ListLords, then each sign's planet picked from SkyInstance.Planets10, with a text
 * header row before each block. The chosen spinner position is stored in Zodiac.IdLord or
 * Zodiac.IdDesp, the same fields that TabLordAndStateActivity fills from its preset tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using Android.Views;

namespace AstrologicalChartsPro
{
	/// <summary>
	/// Planet lord adapter.
	/// </summary>
	public class PlanetLordAdapter : BaseAdapter<Zodiac>
	{
		Activity act;
		/// <summary>
		/// The name lists are copied once at type initialisation, so later changes to the source
		/// lists do not show here; spinner positions index these copies.
		/// </summary>
		private static List<string> listLord = SkyInstance.ListLords.Select (s => s.SkyInstanceName).ToList ();
		private static List<string> listP10 = SkyInstance.Planets10.Select (s => s.SkyInstanceName).ToList ();

		/// <summary>
		/// Initializes a new instance of the <see cref="AstrologicalChartsPro.PlanetLordAdapter"/> class.
		/// </summary>
		/// <param name="context">Context.</param>
		public PlanetLordAdapter (Activity context)
		{
			this.act = context;
		}

		/// <summary>
		/// Gets the item identifier.
		/// </summary>
		/// <returns>The item identifier.</returns>
		/// <param name="position">Position.</param>
		public override long GetItemId (int position)
		{
			return position;
		}

		/// <summary>
		/// Gets the <see cref="AstrologicalChartsPro.PlanetLordAdapter"/> with the specified position.
		/// </summary>
		/// <param name="position">Position.</param>
		public override Zodiac this [int position] {
			get {
				// With N signs the layout is 0 header, 1..N first block, N+1 header, N+2..2N+1
				// second block. For twelve signs, position 14 maps to zodiacs[0] and 25 maps to
				// zodiacs[11], because the constant 14 equals N+2 when N is 12.
				if (position == 0 || position == Zodiac.zodiacs.Count + 1) {
					return Zodiac.ZodiacEmpty;
				} else if (position > Zodiac.zodiacs.Count) {
					return Zodiac.zodiacs [position - 14];
				} else {
					return Zodiac.zodiacs [position - 1];
				}
			}
		}

		/// <summary>
		/// Gets the count.
		/// </summary>
		/// <value>The count.</value>
		public override int Count {
			get {
				// Two blocks of N rows plus two headers, which is 26 for twelve signs.
				return 2 * Zodiac.zodiacs.Count + 2;
			}
		}

		/// <summary>
		/// Gets the view.
		/// </summary>
		/// <returns>The view.</returns>
		/// <param name="position">Position.</param>
		/// <param name="convertView">Convert view.</param>
		/// <param name="parent">Parent.</param>
		public override Android.Views.View GetView (int position, Android.Views.View convertView, ViewGroup parent)
		{
			if (position == 0 || position == Zodiac.zodiacs.Count + 1) {
				var emptrow = this.act.LayoutInflater.Inflate (Android.Resource.Layout.SimpleListItem1, null);
				var text1 = emptrow.FindViewById<TextView> (Android.Resource.Id.Text1);
				// Only the second header has a positive position, so it gets the planet10 label.
				if (position > 0) {
					text1.Text = this.act.GetString (Resource.String.planet10);
				} else {
					text1.Text = this.act.GetString (Resource.String.lord) + " / " + this.act.GetString (Resource.String.planet);
				}
				return emptrow;
			}
			var row = this.act.LayoutInflater.Inflate (Resource.Layout.LordCircleAdapterRow, null);
			var image = row.FindViewById<ImageView> (Resource.Id.imageView2);
			var spinner = row.FindViewById<Spinner> (Resource.Id.spinner1);
			// The branch test and the index offsets must match the indexer above, or a row will
			// show a different sign than the one the adapter reports.
			if (position > Zodiac.zodiacs.Count) {
				var zod = Zodiac.zodiacs [position - 14];
				image.SetImageResource (zod.ResourceId);
				spinner.Adapter = new ArrayAdapter<string> (act, Android.Resource.Layout.SimpleSpinnerDropDownItem, listP10);
				spinner.SetSelection (zod.IdDesp);
				spinner.ItemSelected += (object sender, AdapterView.ItemSelectedEventArgs e) => {
					zod.IdDesp = e.Position;
				};
				return row;
			} else {
				var zod = Zodiac.zodiacs [position - 1];
				image.SetImageResource (zod.ResourceId);
				spinner.Adapter = new ArrayAdapter<string> (act, Android.Resource.Layout.SimpleSpinnerDropDownItem, listLord);
				spinner.SetSelection (zod.IdLord);
				spinner.ItemSelected += (object sender, AdapterView.ItemSelectedEventArgs e) => {
					zod.IdLord = e.Position;
				};
				return row;
			}
		}
	}
}
