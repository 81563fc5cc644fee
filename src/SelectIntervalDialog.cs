/*
 * Dialogs for the chart's two interval buttons and for choosing a backup folder.
 * SelectIntervalDialog1 and its subclass list the interval kinds. Picking one stores it in
 * AstroChartActivity.Interval1 or Interval2 and updates the matching button, and picking the first
 * or second entry opens a follow-up list of minute or hour counts. Those count dialogs write the
 * chosen position into AstroChartActivity and rewrite the text of whichever button uses that
 * interval kind. SelectFolderDialog walks directories below a fixed top path and writes the chosen
 * path to its button and to BackupActivity.MemoryPath.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using System.Linq;
using Android.Graphics;
using Java.IO;

namespace AstrologicalChartsPro
{
    public class SelectIntervalDialog1 : DialogFragment
    {
        /// <summary>
        /// Filled once from string resources when the first dialog is created, then shared by every
        /// instance. The count dialogs build their titles from entries 0 and 1, so they rely on it
        /// having been filled here.
        /// </summary>
        public static List<string> Intervals { get; private set; } = new List<string>(); 

        protected Button btn1;
        protected Button btn2;        
        private ListView lv;
        private int selectedIndex;

        public SelectIntervalDialog1()
        { }

        public SelectIntervalDialog1(Button button1, Button button2, Interval interval)
            :base()
        {
            btn1 = button1;
            btn2 = button2;
            // The list position is the Interval value cast to int, and SetSelected casts the
            // position back, so the order of Intervals has to match the enum.
            selectedIndex = (int)interval;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            if (Intervals.Count == 0)
            {
                Intervals.Add(Activity.GetString(Resource.String.NoInterval));
                Intervals.Add(Activity.GetString(Resource.String.IntervalHours));
                Intervals.Add(Activity.GetString(Resource.String.IntervalDay));
                Intervals.Add(Activity.GetString(Resource.String.IntervalMonth));
                Intervals.Add(Activity.GetString(Resource.String.IntervalSolar));
                Intervals.Add(Activity.GetString(Resource.String.IntervalYear));
            }            
            AlertDialog.Builder alert = new AlertDialog.Builder(Activity);
            
            // The parameterless constructor leaves the buttons null. In that case the dialog
            // dismisses itself and an empty alert is returned.
            if (btn1 == null)
            {
                this.Dismiss();
            }
            else
            {
                lv = new ListView(Activity);
                lv.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleListItemChecked, Intervals);
                lv.ChoiceMode = ChoiceMode.Single;
                
                lv.SetSelection(selectedIndex);
                lv.SetItemChecked(selectedIndex, true);

                lv.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) =>
                {
                    SetSelected(e.Position);                    

                    // Position 0 opens the minute-count list and position 1 the hour-count list.
                    // Both receive both buttons because either button may show that interval. The
                    // follow-up is shown through this fragment's FragmentManager before this
                    // dialog is dismissed and disposed.
                    if (e.Position < 2)
                    {
                        DialogFragment dialog = e.Position == 0 ?
                            new SelectIntervMinuteDialog(btn1, btn2, StaticAstroData.MinutesCount, AstroChartActivity.MinutesCount) as DialogFragment
                            : new SelectIntervHourDialog(btn1, btn2, StaticAstroData.HoursCount, AstroChartActivity.HoursCount) as DialogFragment;
                        dialog.Show(FragmentManager, "dialog_fragment");
                    }
                    
                    this.Dismiss();
                    this.Dispose();
                };
                alert = alert.SetView(lv).SetNegativeButton(Resource.String.cancel, DoCancel);
            }
            return alert.Create();
        }
        void DoCancel(object sender, DialogClickEventArgs e)
        {
            this.Dismiss();
            this.Dispose();
        }

        /// <summary>
        /// Stores the choice for the first interval button; SelectIntervalDialog2 overrides this to
        /// update the second one.
        /// </summary>
        protected virtual void SetSelected(int position)
        {
            AstroChartActivity.Interval1 = (Interval)position;
            AstroChartActivity.SetBtnIntrv1(btn1);
        }
    }

    public class SelectIntervalDialog2 : SelectIntervalDialog1
    {
        public SelectIntervalDialog2()
        { }

        public SelectIntervalDialog2(Button button1, Button button2, Interval interval)
            : base(button1, button2, interval)
        { }

        protected override void SetSelected(int position)
        {
            AstroChartActivity.Interval2 = (Interval)position;
            AstroChartActivity.SetBtnIntrv2(btn2);
        }
    }

    public class SelectIntervMinuteDialog : DialogFragment
    {        
        protected Button btn1;
        protected Button btn2;
        private ListView lv;
        private int selectedIndex;
        /// <summary>
        /// sp_mn, with its leading space, goes into the dialog title; mn joins the label and the
        /// count on the buttons.
        /// </summary>
        protected static string sp_mn = " ✕";
        protected static string mn = "✕";

        /// <summary>
        /// The values of the passed dictionary in its enumeration order; selectedIndex is a
        /// position in this list.
        /// </summary>
        private List<int> intervals;

        public SelectIntervMinuteDialog()
        { }

        public SelectIntervMinuteDialog(Button button1, Button button2, Dictionary<int, int> dict, int n)            
        {
            btn1 = button1;
            btn2 = button2;
            selectedIndex = n;
            intervals = dict.Values.ToList();
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {           
            AlertDialog.Builder alert = new AlertDialog.Builder(Activity);
                        
            if (btn1 == null)
            {
                this.Dismiss();
            }
            else
            {
                SetTitle(alert);

                lv = new ListView(Activity);
                lv.Adapter = new ArrayAdapter<int>(Activity, Android.Resource.Layout.SimpleListItemChecked, intervals);
                lv.ChoiceMode = ChoiceMode.Single;
                
                lv.SetSelection(selectedIndex);
                lv.SetItemChecked(selectedIndex, true);

                lv.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) =>
                {
                    SetSelected(e.Position);

                    this.Dismiss();
                    this.Dispose();
                };
                alert = alert.SetView(lv).SetNegativeButton(Resource.String.cancel, DoCancel);
            }
            return alert.Create();
        }
        void DoCancel(object sender, DialogClickEventArgs e)
        {
            this.Dismiss();
            this.Dispose();
        }
        /// <summary>
        /// Saves the chosen position in AstroChartActivity.MinutesCount, then relabels each button
        /// whose interval is Minute, so both change when both use it. Position 0 shows the bare
        /// label. Any other position appends the dictionary value whose key equals the position;
        /// for example, key 2 mapped to 15 gives the label followed by ✕15.
        /// </summary>
        protected virtual void SetSelected(int position)
        {
            AstroChartActivity.MinutesCount = position;
            if (AstroChartActivity.Interval1 == Interval.Minute)
            {
                if (position > 0)
                {
                    btn1.Text = AstroChartActivity.ListIntervals[0] + mn + StaticAstroData.MinutesCount[position].ToString();
                }
                else
                {
                    btn1.Text = AstroChartActivity.ListIntervals[0];
                }
            }
            if (AstroChartActivity.Interval2 == Interval.Minute)
            {
                if (position > 0)
                {
                    btn2.Text = AstroChartActivity.ListIntervals[0] + mn + StaticAstroData.MinutesCount[position].ToString();
                }
                else
                {
                    btn2.Text = AstroChartActivity.ListIntervals[0];
                }
            }
        }
        protected virtual void SetTitle(AlertDialog.Builder builder)
        {
            builder.SetTitle(SelectIntervalDialog1.Intervals[0] + sp_mn);
        }
    }

    public class SelectIntervHourDialog : SelectIntervMinuteDialog
    {
        public SelectIntervHourDialog(Button button1, Button button2, Dictionary<int, int> dict, int n)
            : base(button1, button2, dict, n)
        {
        }

        /// <summary>
        /// Works like the minute version, but stores HoursCount, relabels buttons set to
        /// Interval.Hour, and reads label 1 and StaticAstroData.HoursCount.
        /// </summary>
        protected override void SetSelected(int position)
        {
            AstroChartActivity.HoursCount = position;
            if (AstroChartActivity.Interval1 == Interval.Hour)
            {
                if (position > 0)
                {
                    btn1.Text = AstroChartActivity.ListIntervals[1] + mn + StaticAstroData.HoursCount[position].ToString();
                }
                else
                {
                    btn1.Text = AstroChartActivity.ListIntervals[1];
                }
            }
            if (AstroChartActivity.Interval2 == Interval.Hour)
            {
                if (position > 0)
                {
                    btn2.Text = AstroChartActivity.ListIntervals[1] + mn + StaticAstroData.HoursCount[position].ToString();
                }
                else
                {
                    btn2.Text = AstroChartActivity.ListIntervals[1];
                }
            }
        }

        protected override void SetTitle(AlertDialog.Builder builder)
        {
            builder.SetTitle(SelectIntervalDialog1.Intervals[1] + sp_mn);
        }
    }

    public class SelectFolderDialog : DialogFragment
    {
        /// <summary>
        /// The topmost folder the up button may reach. It is static, so the first dialog that
        /// starts from BackupActivity.Path sets it and later instances keep it.
        /// </summary>
        private static string startPath;

        private List<File> directories = new List<File>();
        private Button btn;
        private string currecntPath;
        private string oldPath;
        private ListView lv;
        private TextView tv;

        public SelectFolderDialog(Button button)
        {          
            this.btn = button;

            // A button still showing the default path starts browsing at the first segment of the
            // Downloads folder's parent. For a parent of /storage/emulated/0, the parts are
            // storage, emulated and 0, giving /storage. Otherwise browsing resumes at the path
            // already on the button.
            if (string.Equals(btn.Text, BackupActivity.Path.Path))
            {
                string[] pathParts = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).Parent
                    .Split('/', System.StringSplitOptions.None)
                    .Where(p => p.Length > 0).ToArray();

                currecntPath = "/" + pathParts[0];

                if (string.IsNullOrEmpty(startPath))
                    startPath = currecntPath;
            }
            else
                currecntPath = btn.Text;
        }
        
        /// <summary>
        /// Refills directories and the list adapter for currecntPath. Both lists are filled in the
        /// same order, so a clicked position indexes directories. It needs lv and tv to exist, so
        /// OnCreateDialog creates them before calling it.
        /// </summary>
        private void LoadFolders()
        {
            directories.Clear();

            string[] dirs = null;
            try { dirs = System.IO.Directory.GetDirectories(currecntPath); }
            catch { dirs = null; }

            // When listing the folder fails and the previous folder was startPath, the same folder
            // is retried with /0 appended, and browsing moves there if it has subfolders.
            if (dirs == null && string.Equals(oldPath, startPath))
            {
                try { dirs = System.IO.Directory.GetDirectories(currecntPath + "/0"); }
                catch { dirs = null; }
                
                if (dirs != null && dirs.Length != 0)
                    currecntPath += "/0";
            }
            List<string> paths = new List<string>();

            if (dirs != null && dirs.Any())
            {
                foreach (var path in dirs)
                {
                    File dir = new File(path);
                    if (!dir.IsHidden)
                    {
                        directories.Add(dir);
                        paths.Add(dir.Name);                        
                    }                    
                }
            }
            string[] array = null;
            try { array = System.IO.Directory.GetFiles(currecntPath); }
            catch { array = null; }

            // A file named NatalData in the current folder is listed with the folders. Clicking it
            // does nothing, because only directories are entered.
            if (array != null && array.Any()) //backup files
            {
                var path = array.FirstOrDefault(f => string.Equals(f, currecntPath + "/NatalData"));
                if (!string.IsNullOrEmpty(path))
                {
                    File dir = new File(path);
                    directories.Add(dir);
                    paths.Add(dir.Name);
                }
            }
            lv.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleListItem1, paths);
            tv.Text = currecntPath;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            LinearLayout layout = new LinearLayout(Activity);
            layout.Orientation = Orientation.Horizontal;

            var upBtn = new ImageButton(Activity);            
            if (StaticAstroData.IsDarkMode)
                upBtn.SetImageResource(Resource.Drawable.aro_u_gray);
            else
                upBtn.SetImageResource(Resource.Drawable.aro_u);

            tv = new TextView(Activity);
            StaticAstroData.SetTextColor(tv);
            tv.SetTextSize(Android.Util.ComplexUnitType.Sp, 20);
            tv.SetPadding(12, 16, 0, 0);
            layout.AddView(upBtn);
            layout.AddView(tv);

            AlertDialog.Builder alert = new AlertDialog.Builder(Activity);
            lv = new ListView(Activity);
            LoadFolders();            
            lv.ChoiceMode = ChoiceMode.Single;
            // oldPath records the folder being left before moving into the clicked one.
            lv.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) =>
            {
                var file = directories[e.Position];
                if (file.IsDirectory)
                {
                    oldPath = currecntPath;
                    currecntPath = file.Path;
                    LoadFolders();
                }
            };
            upBtn.Click += (object sender, System.EventArgs e) =>
            {                
                // Going up stops at startPath. Otherwise both the current and previous paths
                // become the parent folder.
                if (!string.Equals(startPath, currecntPath))
                {
                    File f = new File(currecntPath);
                    currecntPath = oldPath = f.Parent;
                    LoadFolders();
                }                
            };            
            alert = alert.SetCustomTitle(layout).SetView(lv).SetPositiveButton("OK", DoSelect)
                .SetNegativeButton(Resource.String.cancel, DoCancel);
            return alert.Create();
        }

        void DoSelect(object sender, DialogClickEventArgs e)
        {
            // Only paths with more than two slashes are accepted. /storage/emulated/0 has three
            // and is written to the button and to BackupActivity.MemoryPath, while
            // /storage/emulated has two and is ignored.
            if (currecntPath.Count(c => c == '/') > 2)
                btn.Text = BackupActivity.MemoryPath = currecntPath;
        }
        /// <summary>
        /// The alert dialog closes itself after either button, so cancelling has nothing else to
        /// undo.
        /// </summary>
        void DoCancel(object sender, DialogClickEventArgs e)
        { }        
    }
}
