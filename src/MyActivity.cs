using Android.App;
using Android.OS;
using Android.Views;
using Android.Content.PM;

namespace AstrologicalChartsPro
{
    /// <summary>
    /// Base for action-bar-themed screens with an up button that acts as back.
    /// </summary>
    [Activity]
    public class MyActivity : ThemeActBarActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Включить кнопку домой, то есть пользователь может нажать кнопку
            // Чтобы вернуться.
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            ActionBar.SetHomeButtonEnabled(true);
        }

        /// <summary>
        /// Every menu item, not only home, triggers back navigation before the base handler runs.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Когда пользователь нажимает кнопку ДОМОЙ или кнопку возврата
            // Вернуться к родительскому элементу.
            OnBackPressed();
            return base.OnOptionsItemSelected(item);
        }
    }
}
