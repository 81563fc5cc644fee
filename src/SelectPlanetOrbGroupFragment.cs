/*
 * Shows a tab listing the objects of SkyInstance.Planets11, each with its icon and a spinner of
 * orb groups "-", "1" to "4". The spinner position is written directly into the object's
 * AspGroupNumber, so "-" stands for 0 and "4" for 4. The object and group lists are static and
 * built once, the first time the adapter type is used. The fragment keeps its inflated view, so
 * the adapter is created only once. Every row is inflated anew.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Views;

namespace AstrologicalChartsPro
{
    public class SelectPlanetOrbGroupFragment : FragmentView
    {
        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            // Reusing the stored view keeps the header text and adapter from being set up again
            // when the tab is shown again.
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.ViewListView, null);
                var tv = view.FindViewById<TextView>(Resource.Id.textView1);
                tv.Text = GetString(Resource.String.MyStars11ConjList);
                var lv = view.FindViewById<ListView>(Resource.Id.lvMain);
                lv.Adapter = new PlanetGroupsByOrbAdapter(Activity);
            }
            return view;
        }
    }  

    public class PlanetGroupsByOrbAdapter : BaseAdapter<SkyInstance>
    {
        /// <summary>
        /// Row order and count come from this copy of Planets11 taken at type initialisation.
        /// </summary>
        static List<SkyInstance> planets;
        static List<String> groups;
        private Android.App.Activity act;

        public PlanetGroupsByOrbAdapter(Android.App.Activity context)
        {
            act = context;
        }

        static PlanetGroupsByOrbAdapter()
        {
            planets = SkyInstance.Planets11.ToList();
            var gr = new List<String>();

            gr.Add("-");
            gr.Add("1");
            gr.Add("2");
            gr.Add("3");
            gr.Add("4");

            groups = gr;
        }

        public override long GetItemId(int position) { return position; }

        public override SkyInstance this[int position] { get { return planets[position]; } }

        public override int Count { get { return planets.Count; } }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var planet = planets[position];
            View view = act.LayoutInflater.Inflate(Resource.Layout.GrOrbRow, null);

            var img = view.FindViewById<ImageView>(Resource.Id.imageView2);
            img.SetImageResource(planet.GetResourceId());

            var spGroups = view.FindViewById<Spinner>(Resource.Id.spinnerPlOrbGroup);
            spGroups.Adapter = new ArrayAdapter<string>(act, Android.Resource.Layout.SimpleSpinnerItem, groups);
            // The selection is set from the current group before the handler is attached.
            spGroups.SetSelection(planet.AspGroupNumber);

            // The lambda captures this row's object, so each spinner updates only its own object.
            spGroups.ItemSelected += (sender,e) => 
            { 
                // The value is written only when it differs, so a selection event that repeats the
                // stored group changes nothing.
                if(planet.AspGroupNumber != e.Position)
                    planet.AspGroupNumber = e.Position; 
            };

            return view;
        }
    }
}
