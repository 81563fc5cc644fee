/*
 * Shows a dignities table by inflating a shared list layout whose list gets an adapter built from
 * the constructor's activity and horary flag.
 */
using Android.App;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro
{
    public class DignitiesTableFragment : FragmentView
    {
        Activity act;
        bool horary;
        public DignitiesTableFragment(Android.App.Activity activity, bool horar = false)
        {
            act = activity;
            horary = horar;
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            // The view is kept in the inherited field, so later calls reuse it and build the
            // adapter only once.
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.CommonList, null);
                var listView = view.FindViewById<Android.Widget.ListView>(Resource.Id.list_view);
                listView.Adapter = new DignitiesTableAdapter(act, horary);
            }
            return view;
        }
    }
}
