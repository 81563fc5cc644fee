/*
 * Builds and shows a table of values for each body for one or two chart dates: longitude,
 * latitude, daily speed, speed as a percent of an average rate, and up and down node positions.
 * AstronomicalDataViewModel.Instance picks a view model by chart type and the helio flag. The
 * geocentric view model reads stored day rows through LatSpeedNodeDataContext and fills
 * PlanetsData1, and for dual charts PlanetsData2, with LatSpeedNodeRow objects. Activities and
 * fragments bind one list to a LatSpeedNodeAdapter, whose row layout id decides which columns are
 * filled. Screen size and tablet flags choose the layouts, hidden columns and tabs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Widget;
using Android.Views;
using Android.App;
using Android.Util;
using SQLite;

namespace AstrologicalChartsPro
{
    /// <summary>
    /// One display row for a body. Raw degrees sit in the private fields, and every public string
    /// or zodiac result is computed once in a constructor, so the properties do not change after
    /// construction.
    /// </summary>
    public class LatSpeedNodeRow
    {
        /// <summary>
        /// Average daily motion in degrees for each body. Callers pass one as the avg argument, and
        /// it becomes the denominator of the percent column. All are nonzero, so the percent
        /// division gives a finite result.
        /// </summary>
        public const float AvgSun = 0.985645f, AvgMoon = 13.176342f, AvgMercury = 1.217496f,
            AvgVenus = 1.04055f, AvgMars = 0.565973f, AvgJupiter = 0.133007f, AvgSaturn = 0.069433f,
            AvgUranus = 0.033513f, AvgNeptune = 0.021236f, AvgPluto = 0.016117f;
        /// <summary>
        /// A second table of rates for each body, with no Sun or Moon entry. The constructors here
        /// use only the avg value the caller passes.
        /// </summary>
        public const float AvhMercury = 4.092057f,AvhVenus = 1.602161f,
            AvhMars = 0.524262f, AvhJupiter = 0.083081f, AvhSaturn = 0.033531f,AvhUranus = 0.01174f,
            AvhNeptune = 0.006027f, AvhPluto = 0.003842f;
        /// <summary>
        /// Raw degree values behind the formatted properties. _up and _down hold the node positions
        /// after any deltaSid shift.
        /// </summary>
        private float _lng, _up, _down ,_lat,_speed,_avg,_percent;
 

        /// <summary>
        /// Full row with node positions. Percent is 100 * speed / avg: a speed of 1.0 against
        /// AvgSun 0.985645 gives 101.46%, shown with two decimals.
        /// </summary>
        public LatSpeedNodeRow(SkyInstanceNameValue planet, float lng, float lat,float speed,float avg,float up,float down, float deltaSid = 0)
        {
            SkyInst = planet;
            _lng = lng;
            _lat = lat;
            _speed = speed;
            _avg = avg;
            _percent = 100f * speed / avg;
            _up = up;
            _down = down;
            // A deltaSid above zero is subtracted from both nodes, and a negative result is
            // wrapped once by adding 360. For example, up 10 with deltaSid 24 gives -14 and then
            // 346. A zero or negative deltaSid leaves the nodes as passed.
            if (deltaSid > 0)
            {
                _up -= deltaSid;
                if (_up < 0f) _up += 360f;
                _down -= deltaSid;
                if (_down < 0f) _down += 360f;
            }
            // Positions get plain degree-minute-second text. Latitude and both speeds get signed
            // text. The zodiac columns get an InfoResult whose Zod resource and Value the adapter
            // shows.
            Lng = StaticAstroData.ToDegreeMinuteSecond(_lng);
            LngZod = StaticAstroData.ToDegreeMinuteZod(_lng);
            Lat = StaticAstroData.ToPlusMinusDegreeMinuteSecond(_lat);
            Speed = StaticAstroData.ToPlusMinusDegreeMinuteSecond(_speed);
            AvgSpeed = StaticAstroData.ToPlusMinusDegreeMinuteSecond(_avg);
            Percent = _percent.ToString("0.00") + "%";
            NodeUp = StaticAstroData.ToDegreeMinuteSecond(_up);
            NodeUpZod = StaticAstroData.ToDegreeMinuteZod(_up);
            NodeDown = StaticAstroData.ToDegreeMinuteSecond(_down);
            NodeDownZod = StaticAstroData.ToDegreeMinuteZod(_down);
        }
        /// <summary>
        /// Row without nodes. NodeUp, NodeDown and their zodiac results stay null, and the
        /// adapter's node section checks for that before filling node cells.
        /// </summary>
        public LatSpeedNodeRow(SkyInstanceNameValue planet, float lng, float lat, float speed, float avg)
        {
            SkyInst = planet;
            _lng = lng;
            _lat = lat;
            _speed = speed;
            _avg = avg;
            _percent = 100f * speed / avg;
            Lng = StaticAstroData.ToDegreeMinuteSecond(_lng);
            LngZod = StaticAstroData.ToDegreeMinuteZod(_lng);
            Lat = StaticAstroData.ToPlusMinusDegreeMinuteSecond(_lat);
            Speed = StaticAstroData.ToPlusMinusDegreeMinuteSecond(_speed);
            AvgSpeed = StaticAstroData.ToPlusMinusDegreeMinuteSecond(_avg);
            Percent = _percent.ToString("0.00") + "%";
        }
        public SkyInstanceNameValue SkyInst { get; private set; }
        /// <summary>
        /// Icon resource for the body, read from SkyInst; the adapter sets it on every row layout.
        /// </summary>
        public int PlanetRes { get { return SkyInst.ResId; } }
        public string Lng { get; private set; }
        public InfoResult LngZod { get; private set; }
        public string Lat { get; private set; }
        public string Speed { get; private set; }
        public string AvgSpeed { get; private set; }
        public string Percent { get; private set; }
        public string NodeUp { get; private set; }
        public InfoResult NodeUpZod { get; private set; }
        public string NodeDown { get; private set; }
        public InfoResult NodeDownZod { get; private set; }

    }

    /// <summary>
    /// Single-screen view of the first chart's data. The field initializer calls Instance, so each
    /// new activity object gets a freshly built view model.
    /// </summary>
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public class AstronomicalDataActivity : MyActivityText
    {
        AstronomicalDataViewModel vm = AstronomicalDataViewModel.Instance();
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
            // The title is the first date caption, which the geocentric view model sets to "Gmt="
            // plus the ephemeris date.
            ActionBar.Title = vm.GmtDate1;
            if(StaticAstroData.IsTablet)
            {
                SetContentView(Resource.Layout.AstronomicalDataLargeLayout);
                // In heliocentric mode the two blank header columns of the large layout are
                // hidden.
                if (AstroDataContext.IsHelioCentr)
                {
                    FindViewById<TextView>(Resource.Id.ColBlank).Visibility = ViewStates.Gone;
                    FindViewById<TextView>(Resource.Id.ColBlank3).Visibility = ViewStates.Gone;
                }
                FindViewById<ListView>(Resource.Id.astroList).Adapter = new LatSpeedNodeAdapter(this, vm.PlanetsData1, Resource.Layout.AstronomicalDataRowLarge);
                // Tablets stop here, so the diagonal test below applies only to other devices.
                return;
            }
            SetContentView(Resource.Layout.AstronomicalDataLayout);
            ListView lv = FindViewById<ListView>(Resource.Id.astroList);

            DisplayMetrics dm = Resources.DisplayMetrics;
            // Physical diagonal in inches, from pixel counts divided by dots per inch. For
            // example, 480 by 800 pixels at 240 dpi gives 2 and 3.33 inches, so the diagonal is
            // about 3.89.
            double screenInches = Math.Sqrt(Math.Pow(dm.WidthPixels / dm.Xdpi, 2) +
                                     Math.Pow(dm.HeightPixels / dm.Ydpi, 2));
            // Under 4 inches the ColBlank2 header is hidden, and the adapter gets small = true so
            // it hides each row's zodiac icon and sign texts.
            bool smallAlt = screenInches < 4;
            if (smallAlt)
            {
                FindViewById<TextView>(Resource.Id.ColBlank2).Visibility = ViewStates.Gone;
            }
            lv.Adapter = new LatSpeedNodeAdapter(this, vm.PlanetsData1, Resource.Layout.AstronomicalDataRow, smallAlt);

        }
    }

    /// <summary>
    /// Base for the tab fragments. It holds the view model that the tab activity passes to every
    /// fragment it creates.
    /// </summary>
    public class AstroFragment : FragmentView
    {
        protected AstronomicalDataViewModel advm;
        public AstroFragment(AstronomicalDataViewModel vm)
        {
            advm = vm;
        }
    }

    public class LatSpeedFragment : AstroFragment 
    {
        private bool isSmall;
        public LatSpeedFragment(AstronomicalDataViewModel vm,bool small = false) : base(vm) 
        {
            isSmall = small;
        }
        /// <summary>
        /// Inflates only while the inherited view is still null and returns the same view
        /// afterwards, so the adapter is bound once per fragment. isSmall hides ColBlank2 and the
        /// row zodiac columns, as on the phone activity.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.AstronomicalDataLayout, null);
                if (isSmall)
                {
                    view.FindViewById<TextView>(Resource.Id.ColBlank2).Visibility = ViewStates.Gone;
                }
                view.FindViewById<ListView>(Resource.Id.astroList).Adapter = new LatSpeedNodeAdapter(Activity, advm.PlanetsData1, Resource.Layout.AstronomicalDataRow, isSmall);
            }
            return view;
        }
    }

    public class LatSpeed2Fragment : AstroFragment 
    {
        private bool isSmall;
        public LatSpeed2Fragment(AstronomicalDataViewModel vm,bool small = false) : base(vm) 
        {
            isSmall = small;
        }
        /// <summary>
        /// Same as LatSpeedFragment, but bound to PlanetsData2, the second chart's rows.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            if (view == null) 
            {
                view = inflater.Inflate(Resource.Layout.AstronomicalDataLayout, null);
                if (isSmall)
                {
                    view.FindViewById<TextView>(Resource.Id.ColBlank2).Visibility = ViewStates.Gone;
                }
                view.FindViewById<ListView>(Resource.Id.astroList).Adapter = new LatSpeedNodeAdapter(Activity, advm.PlanetsData2, Resource.Layout.AstronomicalDataRow,isSmall);
            }
            return view;
        }
    }
    public class NodesFragment : AstroFragment
    {
        public NodesFragment(AstronomicalDataViewModel vm) : base(vm)
        {
        }
        /// <summary>
        /// Node-only tab. The 2x3 row layout makes the adapter fill only the node cells of
        /// PlanetsData1.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.AstronomicalDataLayout2x3, null);
                view.FindViewById<ListView>(Resource.Id.astroList).Adapter = new LatSpeedNodeAdapter(Activity, advm.PlanetsData1, Resource.Layout.AstronomicalDataRow2x3);
            }
            return view;
        }
    }
    public class Nodes2Fragment : AstroFragment
    {
        public Nodes2Fragment(AstronomicalDataViewModel vm) : base(vm)
        {
        }
        /// <summary>
        /// Node-only tab for the second chart, bound to PlanetsData2.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.AstronomicalDataLayout2x3, null);
                view.FindViewById<ListView>(Resource.Id.astroList).Adapter = new LatSpeedNodeAdapter(Activity, advm.PlanetsData2, Resource.Layout.AstronomicalDataRow2x3);
            }
            return view;
        }
    }
    public class LatSpeedNodesFragment : AstroFragment
    {
        public LatSpeedNodesFragment(AstronomicalDataViewModel vm) : base(vm)
        {
        }
        /// <summary>
        /// All columns for the first chart. The blank columns are hidden only for heliocentric
        /// charts with ChartTypes below 14.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.AstronomicalDataLargeLayout, null);
                if (AstroDataContext.IsHelioCentr && StaticAstroData.ChartTypes < 14) 
                {
                    view.FindViewById<TextView>(Resource.Id.ColBlank).Visibility = ViewStates.Gone;
                    view.FindViewById<TextView>(Resource.Id.ColBlank3).Visibility = ViewStates.Gone;
                }
                view.FindViewById<ListView>(Resource.Id.astroList).Adapter = new LatSpeedNodeAdapter(Activity, advm.PlanetsData1, Resource.Layout.AstronomicalDataRowLarge);
            }
            return view;
        }
    }
    public class LatSpeedNodes2Fragment : AstroFragment
    {
        public LatSpeedNodes2Fragment(AstronomicalDataViewModel vm) : base(vm)
        {
        }
        /// <summary>
        /// All columns for the second chart. Here the blank columns are hidden when the chart is
        /// heliocentric or when ChartTypes equals 14, which differs from the first-chart condition.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.AstronomicalDataLargeLayout, null);
                if (AstroDataContext.IsHelioCentr || StaticAstroData.ChartTypes == 14)
                {
                    view.FindViewById<TextView>(Resource.Id.ColBlank).Visibility = ViewStates.Gone;
                    view.FindViewById<TextView>(Resource.Id.ColBlank3).Visibility = ViewStates.Gone;
                }
                view.FindViewById<ListView>(Resource.Id.astroList).Adapter = new LatSpeedNodeAdapter(Activity, advm.PlanetsData2, Resource.Layout.AstronomicalDataRowLarge);
            }
            return view;
        }
    }

    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public class AstronomicalDataTabActivity : MyTabActivityText 
    {
        /// <summary>
        /// This one view model is shared by every fragment created in OnCreate.
        /// </summary>
        AstronomicalDataViewModel viewModel = AstronomicalDataViewModel.Instance();

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Dark mode picks the white icon for first-date tabs. Second-date tabs always use the
            // blue icons.
            int icoLatSp = (StaticAstroData.IsDarkMode) ? Resource.Drawable.lat_speed_w : Resource.Drawable.lat_speed;

            // Tablets get two tabs, one per date, each with all columns. Other devices get
            // separate latitude/speed and node tabs.
            if (StaticAstroData.IsTablet)
            {
                CreateTab(new LatSpeedNodesFragment(viewModel), viewModel.GmtDate1, icoLatSp);
                CreateTab(new LatSpeedNodes2Fragment(viewModel), viewModel.GmtDate2, Resource.Drawable.lat_speed_blue);
            }
            else
            {
                // Same under-4-inch diagonal test as in AstronomicalDataActivity, passed to both
                // latitude/speed fragments.
                DisplayMetrics dm = Resources.DisplayMetrics;
                double screenInches = Math.Sqrt(Math.Pow(dm.WidthPixels / dm.Xdpi, 2) +
                                         Math.Pow(dm.HeightPixels / dm.Ydpi, 2));
                bool smallAlt = screenInches < 4;
                CreateTab(new LatSpeedFragment(viewModel, smallAlt), viewModel.GmtDate1, icoLatSp);
                // The first node tab is added unless the chart is heliocentric with ChartTypes
                // other than 14.
                if (!AstroDataContext.IsHelioCentr || StaticAstroData.ChartTypes == 14)
                {
                    int icoNodes2 = (StaticAstroData.IsDarkMode) ? Resource.Drawable.node_white : Resource.Drawable.node;
                    CreateTab(new NodesFragment(viewModel), viewModel.GmtDate1, icoNodes2);
                }
                // Second-date tabs depend on IsDualChart14. Their node tab also needs a
                // non-heliocentric chart with ChartTypes below 14.
                if (StaticAstroData.IsDualChart14)
                {
                    CreateTab(new LatSpeed2Fragment(viewModel, smallAlt), viewModel.GmtDate2, Resource.Drawable.lat_speed_blue);
                    if (!AstroDataContext.IsHelioCentr && StaticAstroData.ChartTypes < 14)
                    {
                        CreateTab(new Nodes2Fragment(viewModel), viewModel.GmtDate2, Resource.Drawable.node_blue);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Binds LatSpeedNodeRow items to one of three row layouts. AstronomicalDataRow fills the
    /// planet columns, AstronomicalDataRow2x3 fills the node columns, and AstronomicalDataRowLarge
    /// fills both.
    /// </summary>
    public class LatSpeedNodeAdapter : BaseAdapter<LatSpeedNodeRow>
    {
        List<LatSpeedNodeRow> objects;
        Activity act;
        int resId;
        /// <summary>
        /// True for screens under 4 inches. It hides the zodiac icon and sign texts in the planet
        /// section.
        /// </summary>
        bool less4= false;

        public LatSpeedNodeAdapter(Activity context, List<LatSpeedNodeRow> list, int resource,bool small = false)
        {
            act = context;
            objects = list;
            resId = resource;
            less4 = small;
        }

        /// <summary>
        /// Rows have no id of their own, so the list position serves as the item id.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
        public override int Count
        {
            get { return objects.Count; }
        }
        /// <summary>
        /// Inflates a new view from resId on every call, leaving convertView unused, and sets the
        /// body icon before filling the sections.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            LatSpeedNodeRow instance = objects[position];
            View view = act.LayoutInflater.Inflate(resId, null);
            view.FindViewById<ImageView>(Resource.Id.planetImg).SetImageResource(instance.PlanetRes);

            if (resId == Resource.Layout.AstronomicalDataRow ||
                resId == Resource.Layout.AstronomicalDataRowLarge) 
            {
                ImageView planetZodiacImg = view.FindViewById<ImageView>(Resource.Id.planetZodiacImg);
                TextView planetInSignTx1 = view.FindViewById<TextView>(Resource.Id.planetInSignTx1);
                TextView planetInSignTx2 = view.FindViewById<TextView>(Resource.Id.planetInSignTx2);
                
                // On small screens the zodiac icon and both sign texts are hidden, so LngZod is
                // not read.
                if (less4)
                {
                    planetZodiacImg.Visibility = ViewStates.Gone;
                    planetInSignTx1.Visibility = planetInSignTx2.Visibility = ViewStates.Gone;
                }
                else
                {
                    planetZodiacImg.SetImageResource(instance.LngZod.Zod.ResourceId);
                    planetInSignTx1.Text = instance.LngZod.Value;
                    planetInSignTx2.Text = instance.Lng;
                }

                TextView latitudeTx = view.FindViewById<TextView>(Resource.Id.latitudeTx);
                TextView speedTx = view.FindViewById<TextView>(Resource.Id.speedTx);
                TextView averageSpeedTx = view.FindViewById<TextView>(Resource.Id.averageSpeedTx);
                TextView tx3 = view.FindViewById<TextView>(Resource.Id.tx3);

                latitudeTx.Text = instance.Lat;
                speedTx.Text = instance.Speed;
                averageSpeedTx.Text = instance.AvgSpeed;
                tx3.Text = instance.Percent;

                // Rows whose SkyInst has IsSecond set get blue text in every cell this section
                // fills, including the sign texts even when they are hidden.
                if (instance.SkyInst.IsSecond) 
                {
                    {
                        planetInSignTx1.SetTextColor(Android.Graphics.Color.Blue);
                        planetInSignTx2.SetTextColor(Android.Graphics.Color.Blue);
                        latitudeTx.SetTextColor(Android.Graphics.Color.Blue);
                        speedTx.SetTextColor(Android.Graphics.Color.Blue);
                        averageSpeedTx.SetTextColor(Android.Graphics.Color.Blue);
                        tx3.SetTextColor(Android.Graphics.Color.Blue);
                    }
                }
            }
            // The large layout passes both layout tests, so both sections run for it.
            if (resId == Resource.Layout.AstronomicalDataRow2x3 ||
                resId == Resource.Layout.AstronomicalDataRowLarge)
            {
                // Rows built with the short constructor have null node results, so their node
                // cells keep the layout's defaults.
                if (instance.NodeUpZod != null && instance.NodeDownZod != null)
                {
                    view.FindViewById<ImageView>(Resource.Id.north_imgZod).SetImageResource(instance.NodeUpZod.Zod.ResourceId);
                    view.FindViewById<ImageView>(Resource.Id.south_imgZod).SetImageResource(instance.NodeDownZod.Zod.ResourceId);

                    // These local names repeat the planet section's names but bind the node cells.
                    // planetInSignTx3 and latitudeTx2 take NodeUpZod text and NodeUp;
                    // planetInSignTx4 and speedTx2 take NodeDownZod text and NodeDown.
                    TextView planetInSignTx1 = view.FindViewById<TextView>(Resource.Id.planetInSignTx3);
                    planetInSignTx1.Text = instance.NodeUpZod.Value;
                    TextView latitudeTx = view.FindViewById<TextView>(Resource.Id.latitudeTx2);
                    latitudeTx.Text = instance.NodeUp;
                    TextView planetInSignTx2 = view.FindViewById<TextView>(Resource.Id.planetInSignTx4);
                    planetInSignTx2.Text = instance.NodeDownZod.Value;
                    TextView speedTx = view.FindViewById<TextView>(Resource.Id.speedTx2);
                    speedTx.Text = instance.NodeDown;

                    if (instance.SkyInst.IsSecond)
                    {
                        planetInSignTx1.SetTextColor(Android.Graphics.Color.Blue);
                        latitudeTx.SetTextColor(Android.Graphics.Color.Blue);
                        planetInSignTx2.SetTextColor(Android.Graphics.Color.Blue);
                        speedTx.SetTextColor(Android.Graphics.Color.Blue);
                    }
                }
            }
            return view;
        }

        /// <summary>
        /// Indexer over the same list the adapter counts; an out-of-range position throws from the
        /// List.
        /// </summary>
        public override LatSpeedNodeRow this[int position]
        {
            get { return objects[position]; }
        }
    }

    /// <summary>
    /// Reads stored day rows of latitude, speed and node data from an SQLite file named
    /// LatSpeedNode2 in the personal folder. The connection opens on the first query and stays open
    /// until Dispose.
    /// </summary>
    public class LatSpeedNodeDataContext : IDisposable 
    {
        string dbName = "LatSpeedNode2";
        string dbPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        SQLiteConnection lsnCon;

        /// <summary>
        /// Dispose clears the field, so a later query opens a new connection through Initialize.
        /// </summary>
        public void Dispose()
        {
            if (lsnCon != null) lsnCon.Dispose();
            lsnCon = null;
        }
        private void Initialize() 
        {
            if (lsnCon == null) 
            {
                lsnCon = new SQLiteConnection(Path.Combine(dbPath, dbName));
            }
        }
        /// <summary>
        /// Queries the rows for the calendar day of dt and for the next day, both passed through
        /// SQLite datetime(). For example, a dt of 15 March 14:30 queries 15 March 00:00 and 16
        /// March 00:00. The first and last returned rows go to LatSpeedMidle along with the full
        /// dt. No match gives null, and a single match makes first and last the same row.
        /// </summary>
        public LatSpeedMidle GetLatSpeedMidle(DateTime dt)
        {
            Initialize(); 
            DateTime hist = dt.Date;
            DateTime next = hist.AddDays(1);
            List<LatSpeed> sats = lsnCon.Query<LatSpeed>("SELECT * FROM LatSpeed WHERE DateId=datetime(?) OR DateId=datetime(?)", StaticAstroData.ToDateSqlite(hist), StaticAstroData.ToDateSqlite(next));
            LatSpeed first = sats.FirstOrDefault();
            LatSpeed last = sats.LastOrDefault();
            if (first == null || last == null) return null;
            return new LatSpeedMidle(first,last,dt);
        }
        /// <summary>
        /// Same day-pair lookup as GetLatSpeedMidle, but on the LatSpeedHelio table.
        /// </summary>
        public LatSpeedMidle GetLatSpeedHelioMidle(DateTime dt)
        {
            Initialize();
            DateTime hist = dt.Date;
            DateTime next = hist.AddDays(1);
            List<LatSpeed> sats = lsnCon.Query<LatSpeed>("SELECT * FROM LatSpeedHelio WHERE DateId=datetime(?) OR DateId=datetime(?)", StaticAstroData.ToDateSqlite(hist), StaticAstroData.ToDateSqlite(next));
            LatSpeed first = sats.FirstOrDefault();
            LatSpeed last = sats.LastOrDefault();
            if (first == null || last == null) return null;
            return new LatSpeedMidle(first, last, dt);
        }
        /// <summary>
        /// Same day-pair lookup on the Nodes table. It returns a NodesMidle, or null when no row
        /// matches.
        /// </summary>
        public NodesMidle GetNodesMidle(DateTime dt)
        {
            Initialize();
            DateTime hist = dt.Date;
            DateTime next = hist.AddDays(1);
            List<Nodes> sats = lsnCon.Query<Nodes>("SELECT * FROM Nodes WHERE DateId=datetime(?) OR DateId=datetime(?)", StaticAstroData.ToDateSqlite(hist), StaticAstroData.ToDateSqlite(next));
            Nodes first = sats.FirstOrDefault();
            Nodes last = sats.LastOrDefault();
            if (first == null || last == null) return null;
            return new NodesMidle(first, last, dt);
        }
    }

    /// <summary>
    /// Holds the two row lists and the date captions, which subclasses fill in their constructors.
    /// The protected constructor means instances come from Instance or from a subclass.
    /// </summary>
    public class AstronomicalDataViewModel 
    {
        protected List<LatSpeedNodeRow> planetsData1 = new List<LatSpeedNodeRow>();
        protected List<LatSpeedNodeRow> planetsData2 = new List<LatSpeedNodeRow>();
        protected AstronomicalDataViewModel() { }

        public string GmtDate1 { get; protected set; }
        public string GmtDate2 { get; protected set; }

        public List<LatSpeedNodeRow> PlanetsData1
        {
            get { return planetsData1; }
        }
        public List<LatSpeedNodeRow> PlanetsData2
        {
            get { return planetsData2; }
        }
        /// <summary>
        /// ChartTypes below 14 gives the heliocentric or geocentric view model, depending on
        /// AstroDataContext.IsHelioCentr. ChartTypes of 14 and above always gives the combo view
        /// model. Each call builds a new object.
        /// </summary>
        public static AstronomicalDataViewModel Instance()
        {
            if (StaticAstroData.ChartTypes < 14)
            {
                if (AstroDataContext.IsHelioCentr) return new AstronomicalHelioDataViewModel();
                else return new AstronomicalGeoDataViewModel();
            }
            else 
            {
                return new AstronomicalComboDataViewModel();
            }
        }
    }
    /// <summary>
    /// Geocentric rows. Longitudes and the Moon's nodes come from the ephemeris, latitude and speed
    /// from the LatSpeed lookup, and the other nodes from the Nodes lookup.
    /// </summary>
    public class AstronomicalGeoDataViewModel : AstronomicalDataViewModel 
    {
        public AstronomicalGeoDataViewModel()
        {
            GmtDate1 = "Gmt=" + StaticAstroData.Eph.DateId.ToString();
            LatSpeedMidle lsm = StaticAstroData.LsnDc.GetLatSpeedMidle(StaticAstroData.Eph.DateId);
            NodesMidle nod = StaticAstroData.LsnDc.GetNodesMidle(StaticAstroData.Eph.DateId);
            // For ChartTypes above 10 the ephemeris is fetched again from Adc for the same date
            // with argument 0. Otherwise StaticAstroData.Eph is used directly.
            EphemeridesMidle eph = (StaticAstroData.ChartTypes > 10) ? StaticAstroData.Adc.GetEphemeridesMidle(StaticAstroData.Eph.DateId, 0) : StaticAstroData.Eph;

            // Both lookups must succeed. If either fails, PlanetsData1 stays empty and the list
            // shows no rows, although GmtDate1 is already set.
            if (lsm != null && nod != null)
            {
                // Entries 0 to 9 of ListInstance must line up with the bodies passed here, Sun
                // through Pluto. The Sun gets node positions of 0 with no shift, and the Moon uses
                // the ephemeris true nodes without DeltaSid. Mercury through Pluto use the stored
                // nodes shifted by eph.DeltaSid.
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[0],
                    eph.Sun, lsm.SunLat,
                    lsm.SunSpeed, LatSpeedNodeRow.AvgSun,
                    0, 0));
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[1],
                    eph.Moon, lsm.MoonLat,
                    lsm.MoonSpeed, LatSpeedNodeRow.AvgMoon, eph.NodeUpTrue, eph.NodeDownTrue));
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[2],
                    eph.Mercury, lsm.MercuryLat,
                    lsm.MercurySpeed, LatSpeedNodeRow.AvgMercury, nod.MercuryUp, nod.MercuryDown, eph.DeltaSid));
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[3],
                    eph.Venus, lsm.VenusLat,
                    lsm.VenusSpeed, LatSpeedNodeRow.AvgVenus, nod.VenusUp, nod.VenusDown, eph.DeltaSid));
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[4],
                    eph.Mars, lsm.MarsLat,
                    lsm.MarsSpeed, LatSpeedNodeRow.AvgMars, nod.MarsUp, nod.MarsDown, eph.DeltaSid));
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[5],
                    eph.Jupiter, lsm.JupiterLat,
                    lsm.JupiterSpeed, LatSpeedNodeRow.AvgJupiter, nod.JupiterUp, nod.JupiterDown, eph.DeltaSid));
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[6],
                    eph.Saturn, lsm.SaturnLat,
                    lsm.SaturnSpeed, LatSpeedNodeRow.AvgSaturn, nod.SaturnUp, nod.SaturnDown, eph.DeltaSid));
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[7],
                    eph.Uranus, lsm.UranusLat,
                    lsm.UranusSpeed, LatSpeedNodeRow.AvgUranus, nod.UranusUp, nod.UranusDown, eph.DeltaSid));
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[8],
                    eph.Neptune, lsm.NeptuneLat,
                    lsm.NeptuneSpeed, LatSpeedNodeRow.AvgNeptune, nod.NeptuneUp, nod.NeptuneDown, eph.DeltaSid));
                planetsData1.Add(new LatSpeedNodeRow(SkyInstanceNameValue.ListInstance[9],
                    eph.Pluto, lsm.PlutoLat,
                    lsm.PlutoSpeed, LatSpeedNodeRow.AvgPluto, nod.PlutoUp, nod.PlutoDown, eph.DeltaSid));
            }
            // The second chart is built only when Eph2 exists and the chart is dual. Otherwise
            // GmtDate2 stays null and PlanetsData2 stays empty.
            if (StaticAstroData.Eph2 != null && StaticAstroData.IsDualChart)
            {
                GmtDate2 = "Gmt=" + StaticAstroData.Eph2.DateId.ToString();
                LatSpeedMidle lsm2 = StaticAstroData.LsnDc.GetLatSpeedMidle(StaticAstroData.Eph2.DateId);
                NodesMidle nod2 = StaticAstroData.LsnDc.GetNodesMidle(StaticAstroData.Eph2.DateId);
                // The refetch condition differs from the first chart's: the ephemeris is fetched
                // again only when ChartTypes is above 5 and below 9.
                EphemeridesMidle eph2 = (StaticAstroData.ChartTypes > 5 && StaticAstroData.ChartTypes < 9) ? StaticAstroData.Adc.GetEphemeridesMidle(StaticAstroData.Eph2.DateId, 0) : StaticAstroData.Eph2;

                if (lsm2 != null && nod2 != null)
                {
                    // Same order and argument pattern as the first list, but the body entries come
                    // from SkyInstanceNameValue2.ListInstance2.
                    planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[0],
                        eph2.Sun, lsm2.SunLat,
                        lsm2.SunSpeed, LatSpeedNodeRow.AvgSun,
                        0, 0));
                    planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[1],
                        eph2.Moon, lsm2.MoonLat,
                        lsm2.MoonSpeed, LatSpeedNodeRow.AvgMoon, eph2.NodeUpTrue, eph2.NodeDownTrue));
                    planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[2],
                        eph2.Mercury, lsm2.MercuryLat,
                        lsm2.MercurySpeed, LatSpeedNodeRow.AvgMercury, nod2.MercuryUp, nod2.MercuryDown, eph2.DeltaSid));
                    planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[3],
                        eph2.Venus, lsm2.VenusLat,
                        lsm2.VenusSpeed, LatSpeedNodeRow.AvgVenus, nod2.VenusUp, nod2.VenusDown, eph2.DeltaSid));
                    planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[4],
                        eph2.Mars, lsm2.MarsLat,
                        lsm2.MarsSpeed, LatSpeedNodeRow.AvgMars, nod2.MarsUp, nod2.MarsDown, eph2.DeltaSid));
                    planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[5],
                        eph2.Jupiter, lsm2.JupiterLat,
                        lsm2.JupiterSpeed, LatSpeedNodeRow.AvgJupiter, nod2.JupiterUp, nod2.JupiterDown, eph2.DeltaSid));
                    planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[6],
                        eph2.Saturn, lsm2.SaturnLat,
                        lsm2.SaturnSpeed, LatSpeedNodeRow.AvgSaturn, nod2.SaturnUp, nod2.SaturnDown, eph2.DeltaSid));
                    planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[7],
                        eph2.Uranus, lsm2.UranusLat,
                        lsm2.UranusSpeed, LatSpeedNodeRow.AvgUranus, nod2.UranusUp, nod2.UranusDown, eph2.DeltaSid));
                    planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[8],
                        eph2.Neptune, lsm2.NeptuneLat,
                        lsm2.NeptuneSpeed, LatSpeedNodeRow.AvgNeptune, nod2.NeptuneUp, nod2.NeptuneDown, eph2.DeltaSid));
                    planetsData2.Add(new LatSpeedNodeRow(SkyInstanceNameValue2.ListInstance2[9],
                        eph2.Pluto, lsm2.PlutoLat,
                        lsm2.PlutoSpeed, LatSpeedNodeRow.AvgPluto, nod2.PlutoUp, nod2.PlutoDown, eph2.DeltaSid));
                }
            }
        }
    }



}
