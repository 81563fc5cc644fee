using System;
using Android.App;
using Android.Widget;
using Android.Views;
using System.Collections.Generic;

namespace AstrologicalChartsPro
{
	/// <summary>
	/// Planet state adapter.
	/// </summary>
	public class PlanetStateAdapter : BaseAdapter<PlanetTypeByZodExalt>
	{
		Activity act;
		private List<PlanetTypeByZodExalt> items;
		/// <summary>
		/// Initializes a new instance of the <see cref="AstrologicalChartsPro.PlanetStateAdapter"/> class.
		/// </summary>
		/// <param name="context">Context.</param>
		/// <param name="list">List.</param>
		public PlanetStateAdapter (Activity context, List<PlanetTypeByZodExalt> list)
		{
			this.act = context;
			this.items = list;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AstrologicalChartsPro.PlanetStateAdapter"/> class.
		/// </summary>
		/// <param name="context">Context.</param>
		/// <param name="list">List.</param>
		public PlanetStateAdapter (Activity context, List<PlanetTypeByZodPadenie> list)
		{
			this.act = context;
			// Fall items are copied into a list of the exaltation type; the items themselves are
			// shared, so spinner edits change the source entries.
			this.items = new List<PlanetTypeByZodExalt> ();
			this.items.AddRange (list);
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
		/// Gets the <see cref="AstrologicalChartsPro.PlanetStateAdapter"/> with the specified position.
		/// </summary>
		/// <param name="position">Position.</param>
		public override PlanetTypeByZodExalt this [int position] {
			get {
				return items [position];
			}
		}

		/// <summary>
		/// Gets the count.
		/// </summary>
		/// <value>The count.</value>
		public override int Count {
			get {
				return items.Count;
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
			var item = this.items [position];
			var row = this.act.LayoutInflater.Inflate (Resource.Layout.LordPlanetState, null);
			var image = row.FindViewById<ImageView> (Resource.Id.img);
			var spinner = row.FindViewById<Spinner> (Resource.Id.stateZodiacSpiner);

			image.SetImageResource (item.InstancePlanet.GetResourceId ());
			spinner.Adapter = new ZodiacAdapter (this.act);
			// The stored sign index is the spinner position in ZodiacAdapter, where 0 is the empty
			// entry.
			spinner.SetSelection (item.IdZod);
			spinner.ItemSelected += (object sender, AdapterView.ItemSelectedEventArgs e) => {
				item.IdZod = e.Position;
			};

			return row;
		}
	}
}
