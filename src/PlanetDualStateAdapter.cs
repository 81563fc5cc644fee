/*
 * Lists planets with a day and a night zodiac spinner each, writing every choice straight back
 * into that item's IdZodDay or IdZodNight so the edit reaches the shared item objects. A static
 * flag mirrors the PredToBirthday setting and is written back by TabLordAndStateActivity when it
 * closes.
 */
using Android.App;
using Android.Widget;
using Android.Views;
using System.Collections.Generic;

namespace AstrologicalChartsPro
{
	/// <summary>
	/// Planet dual state adapter.
	/// </summary>
	public class PlanetDualStateAdapter : BaseAdapter<PlanetTypeByZodObitel>
	{
		/// <summary>
		/// Runs once, before the type is first used, so IsDualZodObIz starts from the stored
		/// setting.
		/// </summary>
		static PlanetDualStateAdapter()
		{
			IsDualZodObIz = (bool)SettingsDataContext.Sdc ["PredToBirthday"];
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is dual.
		/// </summary>
		/// <value><c>true</c> if this instance is dual; otherwise, <c>false</c>.</value>
		public static bool IsDualZodObIz{ get; set;}

		Activity act;
		private List<PlanetTypeByZodObitel> items;
		/// <summary>
		/// Keeps the caller's list itself, not a copy.
		/// </summary>
		public PlanetDualStateAdapter (Activity context, List<PlanetTypeByZodObitel> list)
		{
			this.act = context;
			this.items = list;
		}
		/// <summary>
		/// Builds a new list, but the elements are the same objects, so spinner edits still reach
		/// them.
		/// </summary>
		public PlanetDualStateAdapter (Activity context, List<PlanetTypeByZodIzgnan> list)
		{
			this.act = context;
			this.items = new List<PlanetTypeByZodObitel> ();
			this.items.AddRange (list);
		}

		public override long GetItemId (int position)
		{
			return position;
		}

		public override PlanetTypeByZodObitel this [int position] {
			get {
				return items [position];
			}
		}

		public override int Count {
			get {
				return items.Count;
			}
		}

		public override Android.Views.View GetView (int position, Android.Views.View convertView, ViewGroup parent)
		{
			var item = this.items [position];
			// A new row is inflated on every call; convertView is not reused.
			var row = this.act.LayoutInflater.Inflate (Resource.Layout.LordPlanetDual, null);
			var image = row.FindViewById<ImageView> (Resource.Id.img);
			var spinnerDay = row.FindViewById<Spinner> (Resource.Id.dualZodiacSpiner1);
			var spinnerNight = row.FindViewById<Spinner> (Resource.Id.dualZodiacSpiner2);

			image.SetImageResource (item.InstancePlanet.GetResourceId ());
			spinnerDay.Adapter = new ZodiacAdapter (this.act);
			// The value indexes ZodiacList.Zodiacs, where entry 0 is the one ZodiacAdapter draws
			// as text instead of an image.
			spinnerDay.SetSelection (item.IdZodDay);
			spinnerDay.ItemSelected += (object sender, AdapterView.ItemSelectedEventArgs e) => {
				item.IdZodDay = e.Position;
			};
			spinnerNight.Adapter = new ZodiacAdapter (this.act);
			spinnerNight.SetSelection (item.IdZodNight);
			spinnerNight.ItemSelected += (object sender, AdapterView.ItemSelectedEventArgs e) => {
				item.IdZodNight = e.Position;
			};

			return row;
		}
	}
}
