/*
 * Supplies the polar-latitude spinner with the whole degrees 60 to 67, shown with a degree sign.
 * The position equals the value minus 60, and MainSettingsActivity depends on that mapping.
 */
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro
{
	public class PolarLatAdapter : BaseAdapter<int>
	{
		Activity act;

        /// <summary>
        /// Eight consecutive values, so MainSettingsActivity maps a position to a latitude by
        /// adding 60.
        /// </summary>
        static List<int> numbers = new List<int> { 60, 61, 62, 63, 64, 65, 66, 67 };


        public PolarLatAdapter(Activity context)
		{
			act = context;
	    }

		public override long GetItemId(int position)
		{
			return position;
		}

        public override int this[int position]
        {
			get { return numbers[position]; }
		}

		public override int Count
		{
			get { return numbers.Count; }
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = numbers[position];

			View view = convertView;
			// Recycled views are reused, and only the label text is updated for each position.
			if (view == null) // no view to re-use, create new
			{
                view = act.LayoutInflater.Inflate(Resource.Layout.zod_simple_item, null);
            }

			var tvZodName = view.FindViewById<TextView>(Resource.Id.textViewZodAdapter);
            tvZodName.Text = item.ToString() + "°";
            
			return view;
		}
	}
}
