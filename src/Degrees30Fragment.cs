/*
 * Inflates the degrees30 layout and sets a minimum size on its Degrees30View from the shared cell
 * size. Each cell is Size plus twice Thickness. For Size 20 and Thickness 1 the cell is 22, so the
 * minimum width is floor(32 × 22) + 4 = 708.
 */
using System;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace AstrologicalChartsPro
{
    public class Degrees30Fragment : Fragment
    {
        Degrees30ViewModel vm = new Degrees30ViewModel();
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
           Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.degrees30, null);
            Degrees30View degrees30View = view.FindViewById<Degrees30View>(Resource.Id.table);
            float size = StaticAstroData.Size + 2 * StaticAstroData.Thickness;
            int xHau = (int)Math.Floor(32 * size);
            // The height allows two cells plus one cell for each unit in the sum of
            // Degrees30ViewModel.Sizes.
            int yHau = (int)Math.Floor(2 * size + size * Degrees30ViewModel.Sizes.Sum());
            degrees30View.SetMinimumWidth(xHau + 4);
            degrees30View.SetMinimumHeight(yHau + 4);
            return view;
        }
    }
}
