using System;
using Android.App;
using Android.Widget;
using Android.Views;
using Android.Util;

namespace AstrologicalChartsPro
{
	/// <summary>
	/// Zodiac adapter.
	/// </summary>
	public class ZodiacAdapter : BaseAdapter<Zodiac>
	{
		Activity act;

		/// <summary>
		/// Initializes a new instance of the <see cref="AstrologicalChartsPro.ZodiacAdapter"/> class.
		/// </summary>
		/// <param name="context">Context.</param>
		public ZodiacAdapter (Activity context)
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
		/// Gets the <see cref="AstrologicalChartsPro.ZodiacAdapter"/> with the specified position.
		/// </summary>
		/// <param name="position">Position.</param>
		public override Zodiac this [int position] {
			get {
				// Item 0 is treated as an empty entry and shown as a text symbol instead of an
				// image.
				return ZodiacList.Zodiacs [position];
			}
		}

		/// <summary>
		/// Gets the count.
		/// </summary>
		/// <value>The count.</value>
		public override int Count {
			get {
				return ZodiacList.Zodiacs.Count;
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
			var item = ZodiacList.Zodiacs [position];
			View rootView;
			if (position == 0) {
				rootView = this.act.LayoutInflater.Inflate (Resource.Layout.SpinnerEmpty, null);
				var text = rootView.FindViewById<TextView> (Resource.Id.textView1);
				// The size is in dip so the symbol keeps its size across screen densities.
				text.SetTextSize(ComplexUnitType.Dip, 24);
				text.Text = item.Symvol;
			} else {
				rootView = this.act.LayoutInflater.Inflate (Resource.Layout.SpinnerImageView, null);
				var imageView = rootView.FindViewById<ImageView> (Resource.Id.imageView1);
				imageView.SetImageResource (item.ResourceId);
			}
			return rootView;
		}
	}
}
