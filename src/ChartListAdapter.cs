/*
 * Builds the chart-type choices for a checkable list. A static table maps numeric chart ids to
 * localized names; the first adapter constructed builds it, and every later instance shares it.
 * Rows are drawn by position from a list copy of that table, and the indexer turns a position back
 * into its chart id, so a picked row yields an id rather than a label.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using Android.Graphics;
using System.Linq;

namespace AstrologicalChartsPro
{
	

 public class ChartListAdapter : BaseAdapter <int>
	{
	
		
		private  Activity act;
		 /// <summary>
		 /// Keyed by chart id. The ids are not contiguous, so a row position is not an id and has
		 /// to be mapped through the indexer.
		 /// </summary>
		 static  Dictionary<int, string> dictChart = new Dictionary<int,string>();



		
		/// <summary>
		/// Pair copy of dictChart, taken once right after filling; row positions index into it. It
		/// stays null until the first adapter is built.
		/// </summary>
		private static List<KeyValuePair<int,string>> listChart;

		public static Dictionary<int, string> DictChart {
			get {
				return dictChart;
			}
		}

		public static List<KeyValuePair<int, string>> ListChart {
			get {
				return listChart;
			}
		}
		
		
		public ChartListAdapter (Activity activity):base()
		{
			
			
			this.act = activity;

			// Filling only an empty table stops a second adapter from re-adding keys, which
			// Dictionary.Add rejects with an exception. The names come from the resources of
			// whichever activity constructs the first adapter.
			if (dictChart.Count == 0) {
				dictChart.Add (0, this.act.GetString (Resource.String.ChartTypeLordLife));
				dictChart.Add (1, this.act.GetString (Resource.String.ChartTypeEventLord));
				dictChart.Add (2, this.act.GetString (Resource.String.ChartTypeSciMonth));
				dictChart.Add (3, this.act.GetString (Resource.String.ChartTypeSciYear));
				dictChart.Add (6, this.act.GetString (Resource.String.ChartTypeLifeBookChart));
				dictChart.Add (9, this.act.GetString (Resource.String.ChartTypeLordLifeYear));
				dictChart.Add (11, this.act.GetString (Resource.String.ChartTypeNumerology));
				dictChart.Add (10, this.act.GetString (Resource.String.ChartTypePageOfLifeChart));
				dictChart.Add (12, this.act.GetString (Resource.String.ChartTypeTripleCrosterChart));
				dictChart.Add (13, this.act.GetString (Resource.String.PlanetDirectionChart));
				dictChart.Add (14, this.act.GetString (Resource.String.BenLineChart));
				
				//Lun Asctioneer charts
				dictChart.Add (4, this.act.GetString (Resource.String.ChartTypeLunBeatColledge));
				dictChart.Add (5, this.act.GetString (Resource.String.ChartTypeLunBeatColledgeBN2));
				dictChart.Add (7, this.act.GetString (Resource.String.ChartTypeLunYear));
				dictChart.Add (8, this.act.GetString (Resource.String.ChartTypeLunYearBN2));

				//Bep String
				dictChart.Add (15, this.act.GetString (Resource.String.ChartTypeDayDashaBepString));
				dictChart.Add (16, this.act.GetString (Resource.String.ChartTypeDashaBepString));

				listChart = dictChart.ToList ();
			}

		}
		
		public override long GetItemId (int position)
		{
			return position;
		}
		
		public override int this[int position] {
			// Returns the chart id at this row, not the position. Count reads the dictionary while
			// this reads the copy; both hold the same pairs because the copy is taken after the
			// last Add.
			get{ return listChart[position].Key; }
		}
		
		public override int Count {
			get { return dictChart.Count; }
		}
		
		public override  View GetView (int position, View convertView, ViewGroup parent)
		{
			
			View view = act.LayoutInflater.Inflate (Android.Resource.Layout.SimpleListItemChecked, null);
			view.FindViewById<TextView> (Android.Resource.Id.Text1).Text = listChart [position].Value;


			return view;
			
			
		
		}
	}
}
