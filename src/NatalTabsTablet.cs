/*
 * Tablet activity for editing natal data in fragments shown as action-bar tabs. CreateTab pairs
 * each tab, by position, with a fragment in _fragments, and selecting a tab makes that fragment
 * current and places it in the container. Menu actions act on the current fragment, and when
 * fragm1 and fragm2 are set, a change in one is reloaded into the other. Saving or swapping ends
 * the activity; for return charts this happens only after cycle dates are recomputed on a
 * BackgroundWorker behind a spinner. Results from the city editor and the image picker go to the
 * current fragment.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.IO;
using Path = System.IO.Path;
using Uri = Android.Net.Uri;

namespace AstrologicalChartsPro
{
	[Activity]
	public class NatalTabsTablet : Activity
	{
		/// <summary>
		/// Indexed by tab position, so fragments must be added in the same order as their tabs,
		/// which CreateTab does.
		/// </summary>
		protected List<NatalDataTabletFragment> _fragments = new List<NatalDataTabletFragment>();
		protected NatalDataTabletFragment selectedFragment = null;
		/// <summary>
		/// The two fragments kept in step, so that a change made in one is reloaded into the other.
		/// </summary>
		protected NatalDataTabletFragment fragm1 = null, fragm2 = null;
		BackgroundWorker bw;
	    ProgressDialog dialog;

		protected override void OnCreate(Bundle savedInstanceState)
		{
            base.OnCreate(savedInstanceState);
            StaticAstroData.IsNatal = true;
            
            this.ActionBar.SetDisplayHomeAsUpEnabled(true);
            this.ActionBar.SetHomeButtonEnabled(true);
            this.ActionBar.Title = GetText(Resource.String.NatalData);
            // This only sets tabs mode; no tab exists until CreateTab is called.
            this.ActionBar.NavigationMode = ActionBarNavigationMode.Tabs;
		}

        protected override void OnStart()
        {
            // A city picked in the city editor is handed over through a static field. It is
            // applied to the current fragment and cleared so it is used only once.
            if (EditCityActivity.NewCity != null)
            {
                selectedFragment.City = EditCityActivity.NewCity;
                selectedFragment.SelectSpinersItems();
                selectedFragment.UpdateGmt();
                selectedFragment.PlaceChanged = true;
                EditCityActivity.NewCity = null;
            }
            base.OnStart();
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Every OK result is treated as a picked image, whatever the request code.
            if (resultCode == Result.Ok)
            {
                // The photo file name comes from the picked content URI's last segment, with ':'
                // and path separators swapped for '_', so picking the same image again maps to the
                // same file and reuses it.
                string fileName = data.Data.LastPathSegment.Replace(':', '_').Replace('/', '_').Replace('\\', '_') + ".png";

                var f = new File(Path.Combine(NatalAdapter.PhotoFolder, fileName));
                
                // An existing file with this name is reused as is, without decoding the image
                // again.
                if (!f.Exists())
                {
                    var bitmap = MediaStore.Images.Media.GetBitmap(ContentResolver, data.Data);
                    var max = Math.Max(bitmap.Height, bitmap.Width);  
                    
                    var reqSize = 0;

                    if (selectedFragment != null)
                        reqSize = selectedFragment.ImageViewRealsSize; 
                                          
                    // Downscaling keeps the aspect ratio and makes the longer side equal the view
                    // size: a 2000x1500 image with reqSize 500 gives factor 4 and a 500x375
                    // bitmap. A reqSize of 0, as when there is no current fragment, keeps the
                    // original size.
                    if (max > reqSize && reqSize > 0)
                    {
                        double factor = Convert.ToDouble(max) / reqSize; 
                        var bit = Android.Graphics.Bitmap.CreateScaledBitmap(bitmap,
                         Convert.ToInt32(bitmap.Width / factor),
                         Convert.ToInt32(bitmap.Height / factor), false);
                        bitmap.Dispose();
                        bitmap = bit;
                    }
                    f.CreateNewFile();
                    // The PNG is encoded in memory first and then written to the new file in one
                    // call.
                    using (var t = new System.IO.MemoryStream())
                    {
                        bitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, t);
                        using (var fos = new FileOutputStream(f))
                        {
                            fos.Write(t.ToArray());
                            fos.Flush();
                            fos.Close();
                        }
                    }
                    bitmap.Dispose();
                }
                // else - name is busy yet
                if (selectedFragment != null)
                    selectedFragment.ShowNatalPhoto(f, fileName);
                f.Dispose();
            }
        }

        /// <summary>
        /// Registers the fragment before its tab so that the tab's position indexes it in
        /// _fragments.
        /// </summary>
        protected void CreateTab(NatalDataTabletFragment fragment, string labelText, int iconResourceId)
        {
            _fragments.Add(fragment);

            var tab = this.ActionBar.NewTab()
                .SetText(labelText)
                .SetIcon(iconResourceId);

            tab.TabSelected += TabOnTabSelected;

            this.ActionBar.AddTab(tab);
        }

        protected void TabOnTabSelected(object sender, ActionBar.TabEventArgs tabEventArgs)
        {
            var tab = (ActionBar.Tab)sender;
            selectedFragment = _fragments[tab.Position];

            // The transaction supplied by the tab event swaps the container to the chosen
            // fragment.
            tabEventArgs.FragmentTransaction.Replace(Resource.Id.fragment_container, selectedFragment);
        }  
  
        /// <summary>
        /// Either answer leads to SaveAll, as does skipping the question when nothing is unsaved;
        /// Yes first stores the fragment's changes.
        /// </summary>
        void SaveData()
        {
            if (selectedFragment.IsDataSaved())
            {
                SaveAll();
                return;
            }

            // Save changes?
            new AlertDialog.Builder(this)
                .SetPositiveButton(GetString(Resource.String.Yes), (sender, args) =>
                {
                    selectedFragment.SaveNatalChanges();

                    SaveAll();
                    return;

                })
                .SetNegativeButton(GetString(Resource.String.No), (sender, args) =>
                {
                    SaveAll();
                    return;
                })
                .SetMessage(GetString(Resource.String.SaveChanges) + "?")
                .Show();
        }

        /// <summary>
        /// Stores all natal data and then leaves, either at once or, for a return chart, after
        /// bw_DoWork recomputes cycle dates and bw_RunWorkerCompleted closes the spinner.
        /// </summary>
        void SaveAll()
        {
            NatalDataTabletFragment.Save();

            if (StaticAstroData.IsReturnChart)
            {
                bw = new BackgroundWorker();
                bw.DoWork += new DoWorkEventHandler(bw_DoWork);
                bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
                dialog = ProgressDialog.Show(this, GetString(Resource.String.Wait), GetString(Resource.String.TakeTime), true);
                dialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                dialog.Show();

                bw.RunWorkerAsync();
            }
            else
            {
                OnBackPressed();
            }               
        }

        /// <summary>
        /// Same flow as SaveAll, but it swaps the natals instead of saving.
        /// </summary>
        void Swap()
        {
            NatalDataTabletFragment.Swap();
            if (StaticAstroData.IsReturnChart)
            {
                bw = new BackgroundWorker();
                bw.DoWork += new DoWorkEventHandler(bw_DoWork);
                bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
                dialog = ProgressDialog.Show(this, GetString(Resource.String.Wait), GetString(Resource.String.TakeTime), true);
                dialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                dialog.Show();

                bw.RunWorkerAsync();
            }
            else
            {
                OnBackPressed();
            }
        }

        /// <summary>
        /// Closes the spinner before leaving, so the activity ends only once the cycle dates are
        /// ready.
        /// </summary>
        void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            dialog.Cancel();
            dialog.Dismiss();
            OnBackPressed();            
        }

        /// <summary>
        /// Runs on a worker thread, keeping the recomputation off the UI thread.
        /// </summary>
        void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            StaticAstroData.SetCicleDates(StaticAstroData.ChartTypes);
        }

        /// <summary>
        /// A change made in fragm1 or fragm2 reloads the other one's natals and calls its
        /// SetSelected.
        /// </summary>
        void ReloadDuble()
        {
            if (Equals(selectedFragment, fragm1)) { fragm2.LoadNatals(); fragm2.SetSelected(); }
            if (Equals(selectedFragment, fragm2)) { fragm1.LoadNatals(); fragm1.SetSelected(); }
        }

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Resource.Id.action_add:
					selectedFragment.AddNatal();
					ReloadDuble();
					break;
				case Resource.Id.action_save:
					selectedFragment.SaveNatal();
					ReloadDuble();
					break;
				case Resource.Id.action_delete:
					// Deleting is refused while only one natal is left, so this action never
					// removes the last natal.
					if (StaticAstroData.Ndc.Natals.Count > 1)
					{
						new AlertDialog.Builder(this)
							.SetPositiveButton(GetString(Resource.String.Yes), (sender, args) =>
							{
								selectedFragment.DeleteNatal();
								ReloadDuble();
								return;
							})
							.SetNegativeButton(GetString(Resource.String.No), (sender, args) =>
							{
								return;
							})
							.SetMessage(GetString(Resource.String.DelThisNatal))
							.SetTitle(GetString(Resource.String.Delete))
							.Show();
					}
					else
					{
						Toast.MakeText(this, GetString(Resource.String.notLess), ToastLength.Short).Show();
					}
					break;
				case Resource.Id.action_search:
					selectedFragment.SearchNatal();
					break;
				case Resource.Id.action_transit_to_natal:
					selectedFragment.TransitToNatal();
					break;
				case Resource.Id.action_cut:
					selectedFragment.CutNatal();
					break;
				case Resource.Id.action_insert:
					// After a successful insert both fragments reload, the current one first.
					if (selectedFragment.InsertNatal())
					{
						if (Equals(selectedFragment, fragm1)) { fragm1.LoadNatals(); fragm1.SetSelected(); fragm2.LoadNatals(); fragm2.SetSelected(); }
						else { fragm2.LoadNatals(); fragm2.SetSelected(); fragm1.LoadNatals(); fragm1.SetSelected(); }
					}
					break;
                case Resource.Id.action_reloc:
                    selectedFragment.DoRelocation();
                    break;
                case Resource.Id.action_swap_natals:
                    Swap();
                    break;
                // Any other item, including the home button enabled in OnCreate, leads to saving
                // and leaving.
                default:
					SaveData();
					break;
			}
			return base.OnOptionsItemSelected(item);
		}
	}
}
