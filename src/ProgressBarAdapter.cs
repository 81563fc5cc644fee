/*
 * Supplies a one-row list whose only view is a new ProgressBar on every call; HoraryEventsFragment
 * shows it while data loads, and its item is an empty string.
 */
using Android.App;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro
{
	public class ProgressBarAdapter : BaseAdapter<string>
	{
		Activity act;

		public ProgressBarAdapter (Activity activity)
		{
			act = activity;
		}

		public override long GetItemId (int position)
		{
			return position;
		}

		public override string this [int position]
		{
			get { return string.Empty; }
		}

		public override int Count
		{
			get { return 1; }
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			return new ProgressBar (act);
		}
	}
}
