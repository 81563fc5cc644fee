/*
 * Dialog listing natal names that narrows as the user types and passes the tapped natal to a
 * callback before closing. searchResult holds the list currently shown, so a tapped position maps
 * back to its natal.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro
{
    public class SearchNatalDialog : DialogFragment
    {
        ListView lv;
        EditText searchText;

        System.Action<Natal> action;

        /// <summary>
        /// Starts with all natals, so a tap before any typing still maps to the right entry.
        /// </summary>
        public SearchNatalDialog() : base() { searchResult = StaticAstroData.Ndc.Natals; }

        public SearchNatalDialog(System.Action<Natal> act) : this() { action = act; }

        private IEnumerable<Natal> searchResult;

        void searchText_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            string _text = " " + searchText.Text;

            // A name matches when it starts with the text or has a word starting with it: "an"
            // matches "Anna" and "Mary Ann" but not "Joanna". Empty text matches every name.
            var r = from n in StaticAstroData.Ndc.Natals
                where n.Name.IndexOf(searchText.Text, System.StringComparison.CurrentCultureIgnoreCase) == 0 ||
                    n.Name.IndexOf(_text, System.StringComparison.CurrentCultureIgnoreCase) > 0
                select n;

            // With no match the full list is shown rather than an empty one.
            if (r.Any())
                searchResult = r;
            else
                searchResult = StaticAstroData.Ndc.Natals;

            lv.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleListItem1,
                searchResult.Select(n => n.Name).ToList());
        }

        void lv_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            // Without a callback the tap only closes the dialog.
            if (action != null)
                action(searchResult.ElementAt(e.Position));
            Dialog.Cancel();
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var builder = new AlertDialog.Builder(Activity);
            var view = Activity.LayoutInflater.Inflate(Resource.Layout.dialog_search_natal, null);
            lv = view.FindViewById<ListView>(Resource.Id.catalogsListView);
            searchText = view.FindViewById<EditText>(Resource.Id.editTextField);
            lv.ChoiceMode = ChoiceMode.Single;
            lv.Adapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleListItem1,
                StaticAstroData.Ndc.Natals.Select(n => n.Name).ToList());

            lv.ItemClick += lv_ItemClick;
            searchText.TextChanged += searchText_TextChanged;

            builder.SetView(view);

            return builder.Create();
        }
    }
}
