/*
 * Base for tabbed screens: OnCreate switches the action bar to tab navigation and loads the Tabs
 * layout. Subclasses then call CreateTab, which appends to _fragments and _tabs in step, so a
 * tab's Position is also its fragment's index. Selecting a tab swaps that fragment into
 * realtabcontent.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace AstrologicalChartsPro
{
    [Activity]
    public class MyTabActivity : MyActivity
    {
        protected Fragment selectedFragment;
        protected List<Fragment> _fragments = new List<Fragment>();
        protected List<ActionBar.Tab> _tabs = new List<ActionBar.Tab>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.ActionBar.Title = GetText(Resource.String.learning_chart);
            ActionBar.NavigationMode = ActionBarNavigationMode.Tabs;
            SetContentView(Resource.Layout.Tabs);
        }

        /// <summary>
        /// Tabs must be added only through this method so both lists stay aligned; an icon id of 0
        /// or less means no icon.
        /// </summary>
        protected void CreateTab(Fragment fragment, string labelText, int iconResourceId = 0)
        {
            this._fragments.Add(fragment);

            ActionBar.Tab tab = this.ActionBar.NewTab().SetText(labelText);
            if (iconResourceId > 0) tab.SetIcon(iconResourceId);
            tab.TabSelected += this.TabOnTabSelected;
            this.ActionBar.AddTab(tab);
            this._tabs.Add(tab);
        }

        /// <summary>
        /// Virtual, so subclasses can react to a tab change; an override should still perform the
        /// Replace.
        /// </summary>
        protected virtual void TabOnTabSelected(object sender, ActionBar.TabEventArgs tabEventArgs)
        {
            var tab = (ActionBar.Tab)sender;
            this.selectedFragment = this._fragments[tab.Position];
            tabEventArgs.FragmentTransaction.Replace(Resource.Id.realtabcontent, this.selectedFragment);
        }

        /// <summary>
        /// n is an index into _tabs; a value outside 0..Count-1 throws ArgumentOutOfRangeException.
        /// </summary>
        protected void SetTabSelected(int n)
        {
            ActionBar.SelectTab(this._tabs[n]);
        }
    }
}
