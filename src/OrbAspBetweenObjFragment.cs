/*
 * Shows a tab that lists objects, each with three radio buttons choosing orb group 0, 1 or 2 for
 * its aspects. The adapter lists the keys of Aspect.CompairDict. Checking a button writes the
 * group straight into that dictionary and saves it through SettingsDataContext under "AspOrbGroup"
 * followed by the key. The fragment keeps its inflated view, so the header text and adapter are
 * set up only once.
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
    public class OrbAspBetweenObjFragment : FragmentView
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.ViewListView, null);
                var tv = view.FindViewById<TextView>(Resource.Id.textView1);
                tv.Text = GetString(Resource.String.MainOnlyForConjAndOppos);
                var lv = view.FindViewById<ListView>(Resource.Id.lvMain);
                lv.Adapter = new OrbAspBetweenObjAdapter(Activity);
            }
            return view;
        }
    }

    public class OrbAspBetweenObjAdapter : BaseAdapter<int>
    {
        /// <summary>
        /// Prefix of the saved setting names; key 3, for example, is stored as "AspOrbGroup3".
        /// </summary>
        static string key = "AspOrbGroup";

        /// <summary>
        /// Row titles by list position. They match the objects only if CompairDict lists its keys
        /// in this same order. A position past the tenth title has no entry.
        /// </summary>
        static List<int> keyTitles;
        static OrbAspBetweenObjAdapter()
        {
            keyTitles = new List<int>();

            keyTitles.Add(Resource.String.Mercury);
            keyTitles.Add(Resource.String.Venus);
            keyTitles.Add(Resource.String.Mars);

            keyTitles.Add(Resource.String.Jupiter);
            keyTitles.Add(Resource.String.Saturn);
            keyTitles.Add(Resource.String.Uranus);
            
            keyTitles.Add(Resource.String.Neptun);
            keyTitles.Add(Resource.String.Pluton);
            keyTitles.Add(Resource.String.ChironStr);
            keyTitles.Add(Resource.String.Lilith);
        }

        List<KeyValuePair<int,int>> listSource = new List<KeyValuePair<int, int>>();

        private Android.App.Activity act;
        public OrbAspBetweenObjAdapter(Android.App.Activity context)
        {
            act = context;
            // Takes a snapshot of the entries for row order and count. GetView reads each current
            // group value back from the dictionary.
            listSource = Aspect.CompairDict.ToList();
        }

        public override long GetItemId(int position) { return position; }
        public override int this[int position] { get { return listSource[position].Key; } }
        public override int Count { get { return listSource.Count; } }

        /// <summary>
        /// Inflates a new row on every call, ignoring convertView, so each handler attaches to
        /// fresh buttons only.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var kvPair = new KeyValuePair<int, int>(listSource[position].Key, Aspect.CompairDict[listSource[position].Key]);
            View view = act.LayoutInflater.Inflate(Resource.Layout.DgAspBtCell, null);
            var tv = view.FindViewById<TextView>(Resource.Id.textView1);
            tv.Text = act.GetString(keyTitles[position]);

            var rb1 = view.FindViewById<RadioButton>(Resource.Id.radioButton1);
            // Stored values 0, 1 and 2 correspond to the first, second and third button.
            rb1.Checked = kvPair.Value == 0;
            // The tag carries the dictionary key so the shared handler knows which entry to
            // update.
            rb1.Tag = kvPair.Key;

            var rb2 = view.FindViewById<RadioButton>(Resource.Id.radioButton2);
            rb2.Checked = kvPair.Value == 1;
            rb2.Tag = kvPair.Key;

            var rb3 = view.FindViewById<RadioButton>(Resource.Id.radioButton3);
            rb3.Checked = kvPair.Value == 2;
            rb3.Tag = kvPair.Key;

            rb1.CheckedChange += RadioButton_CheckedChange;
            rb2.CheckedChange += RadioButton_CheckedChange;
            rb3.CheckedChange += RadioButton_CheckedChange;

            return view;
        }

        private void RadioButton_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Only the button that becomes checked acts; events for a button being unchecked are
            // ignored.
            if (e.IsChecked)
            {
                var rb = sender as RadioButton;
                if (rb != null)
                {
                    int idAspGroup = -1;
                    // The button's id gives the group number; an unknown id leaves -1 and nothing
                    // is changed.
                    if (rb.Id == Resource.Id.radioButton1)
                        idAspGroup = 0;
                    else if (rb.Id == Resource.Id.radioButton2)
                        idAspGroup = 1;
                    else if (rb.Id == Resource.Id.radioButton3)
                        idAspGroup = 2;

                    if (idAspGroup > -1)
                    {
                        // The key is recovered from the tag via its text form. The in-memory
                        // dictionary is updated before the setting is saved.
                        int index = Convert.ToInt32(rb.Tag.ToString());
                        Aspect.CompairDict[index] = idAspGroup;

                        SettingsDataContext.SetInt(key + rb.Tag, idAspGroup);
                    }
                }
            }
        }
    }
}
