/*
 * Shows each integer of a list as one text row of a spinner, with the list position serving as
 * both index and id; GetView passes every number through the virtual Format, which subclasses
 * override to change only the text.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro
{
	/// <summary>
	/// Spinner adapter for a list of numbers; position equals the index in the list.
	/// </summary>
	public class NumericAdapter : BaseAdapter<int>
	{
		Activity act;
		List<int> numbers;

		public NumericAdapter(Activity context, List<int> list)
		{
			act = context;
			numbers = list;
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

		protected virtual string Format(int value)
		{
			return value.ToString();
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// A recycled row is reused and only a missing one is inflated; the text is set every
			// time, so a reused row never keeps its old number.
			View view = convertView;
			if (view == null)
			{
				view = act.LayoutInflater.Inflate(Resource.Layout.zod_simple_item, null);
			}

			view.FindViewById<TextView>(Resource.Id.textViewZodAdapter).Text = Format(numbers[position]);

			return view;
		}
	}
}
