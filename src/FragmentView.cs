/*
 * Fragment base class that carries one protected View field for subclasses.
 */
using Android.App;
using Android.Views;

namespace AstrologicalChartsPro
{
    public class FragmentView : Fragment
    {
        protected View view;
    }
}
