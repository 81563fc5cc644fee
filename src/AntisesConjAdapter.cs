/*
 * Builds the rows of a list that shows, for each chart object, two positions derived from its
 * value and what falls on them, and binds those rows to Android views. The adapter first stores
 * the object list in the static Instances or Instances2 property, then constructs one
 * AntisesConjRow per object. Each row reads that static list back to find the objects matched
 * under the aspects at indexes 20 and 21 of Aspect.ListAspect, and checks the angles and cusps of
 * the matching house set. GetView turns a row into a cached view with icons, text and optional
 * speed figures.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;

namespace AstrologicalChartsPro
{
	public class AntisesConjRow
	{
		/// <summary>
		/// Both aspects are read once by the static constructor and shared by every row; aspAntis
		/// drives the Antis* properties and aspContrAntis drives the Cantis* ones.
		/// </summary>
		static Aspect aspAntis;
		static Aspect aspContrAntis;

		public SkyInstanceNameValue SkyInst { get; private set; }

		public int Planeta { get; private set; }

		public string AntisValue { get; private set; }

		public Zodiac AntisZod { get; private set; }

		public string AntisHouse { get; private set; }

		/// <summary>
		/// Holds the resource ids of matched objects. It stays null, not empty, when nothing
		/// matches, and GetView checks for null before adding icons; CantisConj follows the same
		/// rule.
		/// </summary>
		public int[] AntisConj { get; private set; }

		public string CantisValue { get; private set; }

		public Zodiac CantisZod { get; private set; }

		public string CantisHouse { get; private set; }

		public int[] CantisConj { get; private set; }

		static AntisesConjRow ()
		{  
			aspAntis = Aspect.ListAspect [20];
			aspContrAntis = Aspect.ListAspect [21];
		}

		/// <summary>
		/// Must be assigned before any row with IsSecond false is constructed, because the
		/// constructor iterates it; Instances2 serves rows with IsSecond true.
		/// </summary>
		public static IEnumerable<SkyInstanceNameValue> Instances{ get; set; }

		public static IEnumerable<SkyInstanceNameValue> Instances2{ get; set; }

		public AntisesConjRow (SkyInstanceNameValue inst, bool horar = false)
		{
			SkyInst = inst;			
			// With horar the icon id comes from the object's Instance, otherwise from ResId;
			// matched objects below use the same choice.
			Planeta =  horar ? inst.Instance.GetResourceId () : inst.ResId;

			// Both positions come from the same value, with a second argument of 90 and 0, and
			// each is split into display text and a sign.
			var antis = StaticAstroData.GetAntis (inst.Value, 90);
			var cantis = StaticAstroData.GetAntis (inst.Value, 0);
			InfoResult ra = StaticAstroData.ToDegreeMinuteZod (antis);
			InfoResult rca = StaticAstroData.ToDegreeMinuteZod (cantis);
			AntisValue = ra.Value;
			CantisValue = rca.Value;
			AntisZod = ra.Zod;
			CantisZod = rca.Zod;

			List<int> vs = new List<int> ();
			List<int> ls = new List<int> ();
			// The list is not filtered, so the row's own object is tested too, and one object can
			// land in both lists if both aspects match.
			foreach (var instSub in inst.IsSecond ? Instances2 : Instances) {
				if (aspAntis.IsAspecting (inst.Value, instSub.Value, inst.Instance.PlanetEnum, instSub.Instance.PlanetEnum).IsAspecting) {
					if (horar)
						vs.Add (instSub.Instance.GetResourceId ());
					else
						vs.Add (instSub.ResId);
				}
				if (aspContrAntis.IsAspecting (inst.Value, instSub.Value, inst.Instance.PlanetEnum, instSub.Instance.PlanetEnum).IsAspecting) {
					if (horar)
						ls.Add (instSub.Instance.GetResourceId ());
					else
						ls.Add (instSub.ResId);
				}
			}
			// The checks run in a fixed order (Asc, Dsc, Mc, Ic, then each cusp) and every hit
			// overwrites the label, so the last match wins: if Mc and a later cusp both match, the
			// cusp's short name replaces "Mc".
			var hb = inst.IsSecond ? StaticAstroData.Hb2 : StaticAstroData.Hb;
			var houses = hb.AllHoses;
			// Asc and Dsc are tested only when IsAscIsOne is false, and Mc and Ic only when
			// IsMcIsTen is false; the row's own PlanetEnum is passed for both sides.
			if (!hb.IsAscIsOne) {
				if (aspAntis.IsAspecting (inst.Value, hb.HousesGroup.Asc, inst.Instance.PlanetEnum, inst.Instance.PlanetEnum).IsAspecting)
					AntisHouse = "As";
				if (aspContrAntis.IsAspecting (inst.Value, hb.HousesGroup.Asc, inst.Instance.PlanetEnum, inst.Instance.PlanetEnum).IsAspecting)
					CantisHouse = "As";
				if (aspAntis.IsAspecting (inst.Value, hb.HousesGroup.Dsc, inst.Instance.PlanetEnum, inst.Instance.PlanetEnum).IsAspecting)
					AntisHouse = "Ds";
				if (aspContrAntis.IsAspecting (inst.Value, hb.HousesGroup.Dsc, inst.Instance.PlanetEnum, inst.Instance.PlanetEnum).IsAspecting)
					CantisHouse = "Ds";
			}
			if (!hb.IsMcIsTen) {
				if (aspAntis.IsAspecting (inst.Value, hb.HousesGroup.Mc, inst.Instance.PlanetEnum, inst.Instance.PlanetEnum).IsAspecting)
					AntisHouse = "Mc";
				if (aspContrAntis.IsAspecting (inst.Value, hb.HousesGroup.Mc, inst.Instance.PlanetEnum, inst.Instance.PlanetEnum).IsAspecting)
					CantisHouse = "Mc";
				if (aspAntis.IsAspecting (inst.Value, hb.HousesGroup.Ic, inst.Instance.PlanetEnum, inst.Instance.PlanetEnum).IsAspecting)
					AntisHouse = "Ic";
				if (aspContrAntis.IsAspecting (inst.Value, hb.HousesGroup.Ic, inst.Instance.PlanetEnum, inst.Instance.PlanetEnum).IsAspecting)
					CantisHouse = "Ic";
			}
			// numHome counts every entry of AllHoses, but only the first 12 can set a label. With
			// 14 entries, indexes 12 and 13 are tested but never name a house.
			var numHome = 0;
			foreach (var h in houses) {
				if (aspAntis.IsAspecting (inst.Value, h, inst.Instance.PlanetEnum, inst.Instance.PlanetEnum).IsAspecting && numHome < 12)
					AntisHouse = HouseSetting.ListHouseSettings [numHome].HomeNameShort;
				if (aspContrAntis.IsAspecting (inst.Value, h, inst.Instance.PlanetEnum, inst.Instance.PlanetEnum).IsAspecting && numHome < 12)
					CantisHouse = HouseSetting.ListHouseSettings [numHome].HomeNameShort;
				numHome++;
			}

			if (vs.Any ())
				AntisConj = vs.ToArray ();
			if (ls.Any ())
				CantisConj = ls.ToArray ();			
		}		
	}

	public class AntisesConjAdapter : BaseAdapter<AntisesConjRow>
	{
		Activity act;
		List<AntisesConjRow> list = new List<AntisesConjRow> ();
		List<View> views = new List<View> ();
		/// <summary>
		/// size is the icon edge in pixels, 24 dp scaled by density, so density 2.0 gives 48.
		/// blueCount is the number of first-chart rows; rows at or past it are drawn in blue.
		/// </summary>
		int size, blueCount;
		List<LatSpeedNodeRow> speedItems;

		public AntisesConjAdapter (Activity context, bool horar = false, List<LatSpeedNodeRow> speeds = null)
		{
			this.act = context;
			speedItems = speeds;
			// With horar only one chart is listed, picked by ChartTypes, and blueCount covers the
			// whole list, so no row is blue. Otherwise the first chart comes first and the second
			// is appended only when IsDualChart14 is set.
			if (horar) {
				if (StaticAstroData.ChartTypes == 0) {
					AntisesConjRow.Instances = SkyInstanceNameValue.ListInstanceUse;
					list.AddRange (AntisesConjRow.Instances.Select (s => new AntisesConjRow (s, horar)));
				} else {
					AntisesConjRow.Instances2 = SkyInstanceNameValue2.ListInstanceUse2;
					list.AddRange (AntisesConjRow.Instances2.Select (s => new AntisesConjRow (s, horar)));
				}
				blueCount = list.Count;
			} else {
				AntisesConjRow.Instances = SkyInstanceNameValue.ListInstanceUse;
				list.AddRange (AntisesConjRow.Instances.Select (s => new AntisesConjRow (s)));
				blueCount = list.Count;
				if (StaticAstroData.IsDualChart14) {
					AntisesConjRow.Instances2 = SkyInstanceNameValue2.ListInstanceUse2;
					list.AddRange (AntisesConjRow.Instances2.Select (s => new AntisesConjRow (s)));
				}
			}
			size = Convert.ToInt32 (24 * context.Resources.DisplayMetrics.Density);
		}
		 
		public override long GetItemId (int position)
		{
			return position;
		}

		public override AntisesConjRow this [int position]
		{
			get { return list [position]; }
		}

		public override int Count
		{
			get { return list.Count; }
		}

		/// <summary>
		/// Each row view is built once and cached by position, ignoring convertView. Matched icons
		/// and the house label share one LinearLayout per side, with icons first and the label
		/// last.
		/// </summary>
		public override Android.Views.View GetView (int position, Android.Views.View convertView, ViewGroup parent)
		{
			if (position < views.Count && views [position] != null)
				return views [position];

			var inst = list [position];
			var view = act.LayoutInflater.Inflate (Resource.Layout.AntisConjRow, null);
			var imgPlant = view.FindViewById<ImageView> (Resource.Id.pl);
			imgPlant.SetImageResource (inst.Planeta);
			var textAntis = view.FindViewById<TextView> (Resource.Id.antisValue);
			textAntis.Text = inst.AntisValue;
			view.FindViewById<ImageView> (Resource.Id.antisZod).SetImageResource (inst.AntisZod.ResourceId);
			var layAntisConj = view.FindViewById<LinearLayout> (Resource.Id.layAntisConj);			
			if (inst.AntisConj != null) {
				var imgAnts = this.GetImages (inst.AntisConj);
				foreach (var img in imgAnts) {
					layAntisConj.AddView (img);
				}
			}
			if (!string.IsNullOrEmpty (inst.AntisHouse))
				layAntisConj.AddView (GetTextHouse (position, inst.AntisHouse));
			var textCantis = view.FindViewById<TextView> (Resource.Id.cantisValue);
			textCantis.Text = inst.CantisValue;
			view.FindViewById<ImageView> (Resource.Id.cantisZod).SetImageResource (inst.CantisZod.ResourceId);
			var layCantisConj = view.FindViewById<LinearLayout> (Resource.Id.layCantisConj);			
			if (inst.CantisConj != null) {
				var imgCants = this.GetImages (inst.CantisConj);
				foreach (var img in imgCants) {
					layCantisConj.AddView (img);
				}
			}
			if (!string.IsNullOrEmpty (inst.CantisHouse))
				layCantisConj.AddView (GetTextHouse (position, inst.CantisHouse));

			if (position >= blueCount) {
				textAntis.SetTextColor (Color.Blue);
				textCantis.SetTextColor (Color.Blue);
			}
			// Speed figures are matched to the row by Object.Equals on SkyInst; a row with no
			// match keeps the layout's default texts.
			if (speedItems != null) {
				var latS = speedItems.FirstOrDefault (s => Object.Equals (s.SkyInst, inst.SkyInst));
				if (latS != null) {
					view.FindViewById<TextView> (Resource.Id.laSpeed).Text = latS.Speed;
					view.FindViewById<TextView> (Resource.Id.percent).Text = latS.Percent;
				}
			}
			// Pads the cache with nulls so any position can be stored. Requesting position 5 first
			// on an empty cache adds six entries and fills index 5.
			while (views.Count <= position)
				views.Add (null);
			views [position] = view;
			return view;
		}

		/// <summary>
		/// Builds the label added after the icons: 18 dip text, vertically centred, full row
		/// height. First-chart rows use the shared colour from StaticAstroData and second-chart
		/// rows use blue.
		/// </summary>
		private TextView GetTextHouse (int pos, string text)
		{
			var txtView = new TextView (act);
			txtView.SetTextSize (Android.Util.ComplexUnitType.Dip, 18);
			if (pos < blueCount)
				StaticAstroData.SetTextColor (txtView);
			else
				txtView.SetTextColor (Color.Blue);
			txtView.Text = text;
			txtView.Gravity = GravityFlags.CenterVertical;
			txtView.LayoutParameters = new LinearLayout.LayoutParams
				(ViewGroup.LayoutParams.WrapContent,
					ViewGroup.LayoutParams.MatchParent);
			return txtView;
		}

		/// <summary>
		/// Decodes each resource and scales it to size by size pixels without filtering, returning
		/// one new ImageView per id in input order.
		/// </summary>
		public List<ImageView> GetImages (int[] imgIds)
		{
			List<ImageView> views = new List<ImageView> ();
			foreach (var imgId in imgIds) {
				var imgView = new ImageView (act);
				Bitmap bitmap = Bitmap.CreateScaledBitmap
					(BitmapFactory.DecodeResource (act.Resources, imgId), size, size, false);
				imgView.SetImageBitmap (bitmap);
				bitmap.Dispose ();
				views.Add (imgView);
			}
			return views;
		}
	}
}
