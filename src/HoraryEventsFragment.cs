/*
 * Shows a single progress row until horary data is computed, then swaps in the events list.
 * GetHoraryData runs on the thread pool through Task.Run, and the adapter is replaced only after
 * it returns. OnCreateView starts this load only the first time it builds the view.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro
{
	public class HoraryEventsFragment : FragmentView
	{
		Activity act;
		ListView lv;

		public HoraryEventsFragment (Activity activity)
		{
			this.act = activity;
		}

		public override Android.Views.View OnCreateView (Android.Views.LayoutInflater inflater, 
		                                                 Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			if (view == null) {
				lv = new ListView (act);
				view = lv;
				lv.Adapter =  new ProgressBarAdapter (act);
				LoadData ();
			}
			return view;
		}
		
		async void LoadData ()
		{
			List<CicleDate> ret = await Task.Run (() => { return StaticAstroData.Adc.GetHoraryData (); });

			var adapter = new HoraryEventsAdapter (act, ret);
			lv.Adapter = adapter;
			adapter.NotifyDataSetChanged ();
		}
	}
}
