/*
 * Shows the aspect rows of one chart object, either a SkyInstance or a HouseSetting, as a dialog
 * list, and can pass the interpretable items on to InterpretationsActivity. OnCreateDialog builds
 * an AspectInfoAdapter for whichever object the constructor supplied and keeps it in a field,
 * because DoInterp later reads its rows. DoInterp hands its list over through static properties on
 * InterpretationsActivity before starting that activity.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.Views;

namespace AstrologicalChartsPro
{
	/// <summary>
	/// Aspect list alert.
	/// </summary>
	public class AspectListAlert : DialogFragment
	{
		/// <summary>
		/// Each constructor sets at most one of instance and house; the parameterless one leaves
		/// both null, so the dialog gets no adapter, no title and no interp button.
		/// </summary>
		private SkyInstance instance;
		private HouseSetting house;
		/// <summary>
		/// Kept after OnCreateDialog so DoInterp can reuse the rows; stays null when no object was
		/// supplied.
		/// </summary>
		private AspectInfoAdapter adapter;

		/// <summary>
		/// Initializes a new instance of the <see cref="AstrologicalChartsPro.AspectListAlert"/> class.
		/// </summary>
		public AspectListAlert()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AstrologicalChartsPro.AspectListAlert"/> class.
		/// </summary>
		/// <param name="inst">Instans.</param>
		public AspectListAlert(SkyInstance inst)
		{
			this.instance = inst;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AstrologicalChartsPro.AspectListAlert"/> class.
		/// </summary>
		/// <param name="inst">Home.</param>
		public AspectListAlert(HouseSetting inst)
		{
			this.house = inst;
		}

		/// <summary>
		/// Ons the create dialog.
		/// </summary>
		/// <returns>The create dialog.</returns>
		/// <param name="savedInstanceState">Saved instance state.</param>
		public override Dialog OnCreateDialog (Android.OS.Bundle savedInstanceState)
		{
			var dialog = new AlertDialog.Builder (this.Activity);
			var lv = new ListView (this.Activity);
			dialog.SetView (lv);
			dialog.SetNegativeButton (Resource.String.cancel, this.DoCancel);
			var showPositiv = false;
			if (this.instance != null) {
				lv.Adapter = new AspectInfoAdapter (this.Activity, this.instance);
				dialog.SetTitle (this.instance.SkyInstanceName);
				// In dual-chart mode a SkyInstance gets the button even with no interpretable
				// rows, since DoInterp may still add the chart object itself.
				if (StaticAstroData.IsDualChart014) {
					showPositiv = true;
				}
			} else if (this.house != null) {
				lv.Adapter = new AspectInfoAdapter (this.Activity, this.house);
				dialog.SetTitle (this.house.HomeNameIvx);
			}
			// False when no object was supplied, because the ListView then has no adapter.
			if (lv.Adapter is AspectInfoAdapter) {
				this.adapter = lv.Adapter as AspectInfoAdapter;
				if (this.adapter.AspectRows.Any (a => a.AllowInterp)) {
					showPositiv = true;
				}
			}
			if (showPositiv) {
				dialog.SetPositiveButton (Resource.String.interp, this.DoInterp);
			} 
			return dialog.Create ();
		}

		/// <summary>
		/// Dos the cancel.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event.</param>
		public void DoCancel (object sender, DialogClickEventArgs e)
		{
		}

		/// <summary>
		/// Dos the interp.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event.</param>
		public void DoInterp (object sender, DialogClickEventArgs e)
		{
			if (StaticAstroData.IsDualChart014) {
				var listObjects = new List<IGetIdsList> ();
				// The entry wrapping this dialog's SkyInstance goes in first, so it becomes the
				// initially selected item.
				var selectedInstance = SkyInstanceNameValue.ListInstance.FirstOrDefault (i => Object.Equals (i.Instance, this.instance));
				if (selectedInstance != null) {
					var selectedObject = new ObjectDetailedInfo (selectedInstance);
					if (selectedObject.AllowInterp) {
						listObjects.Add (selectedObject);
						// Chart types 1 and 2 also add the matching entry from the second list,
						// but only after the first entry allowed interpretation.
						if (StaticAstroData.ChartTypes == 1 || StaticAstroData.ChartTypes == 2) {
							var selectedInstance2 = SkyInstanceNameValue2.ListInstance2.FirstOrDefault (i => Object.Equals (i.Instance, this.instance));
							if (selectedInstance2 != null) {
								var selectedObject2 = new ObjectDetailedInfo (selectedInstance2);
								if (selectedObject2.AllowInterp) {
									listObjects.Add (selectedObject2);
								}
							}
						}
					}
				}
				if (this.adapter != null) {
					var listAdapter = this.adapter.AspectRows.Where (a => a.AllowInterp);
					listObjects.AddRange (listAdapter);
				} 
				// The list order is chart object, second-list object, then interpretable rows; the
				// first item becomes SelectedObject and supplies ListIdTitle.
				if (listObjects.Any ()) {
					InterpretationsActivity.ListObjects = listObjects;
					var selected = listObjects.FirstOrDefault ();
					InterpretationsActivity.SelectedObject = selected;
					InterpretationsActivity.ListIdTitle = selected.GetIdsList ();
					this.Activity.StartActivity (typeof(InterpretationsActivity));
				} else {
					Toast.MakeText (this.Activity, this.Activity.GetString (Resource.String.requestDataIsEmpty), ToastLength.Long).Show ();
				}
			} else {
				// When the dual-chart flag is off, no list is built and only the empty-data toast
				// appears.
				Toast.MakeText (this.Activity, this.Activity.GetString (Resource.String.requestDataIsEmpty), ToastLength.Long).Show ();
			}
		}
	}
}
