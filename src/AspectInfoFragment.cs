/*
 * Shows the aspect list inside a fragment, with a tick box to reorder it and a button that
 * computes aspect dates in the background. The layout, adapter and handlers are created once, when
 * view is still null. For single charts, or a composite plus transit, a BackgroundWorker fills in
 * dates on the shared row objects. On completion the cached views are cleared so the new values
 * appear. The first run computes aspect dates, and later runs compute orb dates for rows that
 * already have them.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Android.Opengl;
using Xamarin.Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Support.V4.App;
using Fragment = Android.Support.V4.App.Fragment;
using Android.Util;
using System.Collections.Generic;
using Android.Graphics;

namespace AstrologicalChartsPro
{
	public class AspectInfoFragment : FragmentView {

		private ListView lv;
		private Button btnCalc;
		private CheckBox chb;
		private AspectInfoAdapter aspInfoAdapter;
		List<RowAspectInfo> rows;
		BackgroundWorker bw;
		private Android.App.ProgressDialog dialog;
		/// <summary>
		/// Stays false until the first calculation finishes. It decides which calculation bw_DoWork
		/// runs.
		/// </summary>
		bool aspCounted;
		/// <summary>
		/// Static, so the order choice is shared by all instances of this fragment and survives
		/// recreating it.
		/// </summary>
		static bool orderByOrb;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The same view is returned on later calls, so handlers are attached only once.
			if (view == null)
			{
				view = inflater.Inflate (Resource.Layout.listaspect_view, null);

				lv = view.FindViewById<ListView> (Resource.Id.listAspectsInfo);
				btnCalc = view.FindViewById<Button> (Resource.Id.btnCalc);
				btnCalc.Click += btnClick;

				aspInfoAdapter = new AspectInfoAdapter (this.Activity, orderByOrb);
				// Refers to the list the adapter held after construction. The row objects are
				// shared, so updates made in bw_DoWork appear in the adapter.
				rows = aspInfoAdapter.AspectRows;
				lv.Adapter = aspInfoAdapter;

				// The worker exists only for these chart types. For all others the button is
				// hidden, and btnClick checks the same condition.
				if (StaticAstroData.ChartTypes < 2 || StaticAstroData.IsCompositPlusTransit) {
					bw = new BackgroundWorker ();
					bw.DoWork += bw_DoWork;
					bw.RunWorkerCompleted += bw_RunWorkerCompleted;
				} else {
					btnCalc.Visibility = ViewStates.Gone;
				}

				chb = view.FindViewById<Android.Widget.CheckBox> (Resource.Id.byOrbChbox);
				chb.Checked = orderByOrb;
				// Reorders the rows and redraws the list. SetOrder has already cleared the cached
				// views and the selection.
				chb.CheckedChange += (object sender, Android.Widget.CompoundButton.CheckedChangeEventArgs e) => {

					orderByOrb = e.IsChecked;
					aspInfoAdapter.SetOrder (orderByOrb);
					aspInfoAdapter.NotifyDataSetChanged ();
					if (aspCounted && e.IsChecked == false) {
						chb.Text = GetString (Resource.String.select_by_orb);
					}
				};

				lv.ItemClick += (object sender, Android.Widget.AdapterView.ItemClickEventArgs e) => {
					var pos = e.Position;
					aspInfoAdapter.SetSelection (pos);
				};
			}
			return view;
		}



	
		/// <summary>
		/// Handles the first completion by turning the button into "redo" and the second by hiding
		/// it. aspCounted is set after the check, so the first run takes the else branch. The
		/// cached views and selection are then dropped so the rows are redrawn with their new
		/// dates.
		/// </summary>
		private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			btnCalc.Enabled = true;
			if (aspCounted) {
				btnCalc.Visibility = ViewStates.Gone;
			} else {
				btnCalc.Text = GetString (Resource.String.actionRedo);
				if (chb.Checked == false) {
					chb.Text = GetString (Resource.String.select_by_orb);
				}
			}
			aspCounted = true;
			dialog.Cancel ();
			dialog.Dismiss ();
			aspInfoAdapter.Views.Clear ();
			aspInfoAdapter.SelectedIndex = -1;
			aspInfoAdapter.NotifyDataSetChanged ();
		}

		private void bw_DoWork(object sender, DoWorkEventArgs e)
		{
			// A deferred query of countable rows that are not yet counted. It is evaluated only by
			// the Any() call below.
			var onlyNullDatesRows = rows.Where (a => a.IsCountable && a.IsNotCounted);

			if (aspCounted) {
				// query for transit and transit2 - first
				var transitTransitList = rows.Where(a => a.IsTransitTransit && a.IsCountable && !a.IsNotCounted);
				var transitNatalList = rows.Where(a => !a.IsTransitTransit && a.IsCountable && !a.IsNotCounted);

				if (transitTransitList.Any()) {
					
					StaticAstroData.Adc.GetAspectOrbDates (transitTransitList, StaticAstroData.Eph.DateId);
				}

				// Transit-to-natal rows use Eph2's date and are skipped when there is no second
				// ephemeris.
				if (transitNatalList.Any() && StaticAstroData.Eph2 != null) {
					
					StaticAstroData.Adc.GetAspectOrbDates2 (transitNatalList, StaticAstroData.Eph2.DateId);
				}
			} else {
				if (onlyNullDatesRows.Any()) {
					// Transit-to-transit rows use the primary ephemeris date, and all other rows
					// use Eph2's date.
					var transitTransitList = onlyNullDatesRows.Where (a => a.IsTransitTransit == true);
					var transitNatalList = onlyNullDatesRows.Where (a => a.IsTransitTransit == false);

					if (transitTransitList.Any ()) {
						StaticAstroData.Adc.GetAspectDates (transitTransitList, StaticAstroData.Eph.DateId);
					}

					if (transitNatalList.Any () && StaticAstroData.Eph2 != null ) {
						StaticAstroData.Adc.GetAspectDates2 (transitNatalList, StaticAstroData.Eph2.DateId);
					}
				}
			}

		}


		/// <summary>
		/// The button stays disabled and a spinner dialog stays up until bw_RunWorkerCompleted
		/// runs.
		/// </summary>
		void btnClick(object sender, EventArgs e)
		{
			if (StaticAstroData.ChartTypes < 2 || StaticAstroData.IsCompositPlusTransit) {
				btnCalc.Enabled = false;
				dialog = Android.App.ProgressDialog.Show (Activity, GetString(Resource.String.message_calc_title), GetString(Resource.String.message_calc_message), true);
				dialog.SetProgressStyle (Android.App.ProgressDialogStyle.Spinner);
				dialog.Show ();
				bw.RunWorkerAsync ();
			}
		}
	 
		
	}
}
