using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro
{
	/// <summary>
	/// Obitel fragment.
	/// </summary>
	public class ObitelFragment : FragmentView
	{
		/// <summary>
		/// Ons the create view.
		/// </summary>
		/// <returns>The create view.</returns>
		/// <param name="inflater">Inflater.</param>
		/// <param name="container">Container.</param>
		/// <param name="savedInstanceState">Saved instance state.</param>
		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// Domicile and detriment tabs use day and night spinners per planet; exaltation and
			// fall use one spinner.
			if (this.view == null) {
				this.view = inflater.Inflate (Resource.Layout.ZodiacPlanetDualSpiner, null);
				var lv = this.view.FindViewById<ListView> (Resource.Id.listDual);
				lv.Adapter = new PlanetDualStateAdapter (this.Activity, PlanetTypeByZodObitel.Obitel);
			} 
			return this.view;
		}
	}

	/// <summary>
	/// Izgnanieas fragment.
	/// </summary>
	public class IzgnanieFragment : FragmentView
	{
		/// <summary>
		/// Ons the create view.
		/// </summary>
		/// <returns>The create view.</returns>
		/// <param name="inflater">Inflater.</param>
		/// <param name="container">Container.</param>
		/// <param name="savedInstanceState">Saved instance state.</param>
		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			if (this.view == null) {
				this.view = inflater.Inflate (Resource.Layout.ZodiacPlanetDualSpiner, null);
				var lv = this.view.FindViewById<ListView> (Resource.Id.listDual);
				lv.Adapter = new PlanetDualStateAdapter (this.Activity, PlanetTypeByZodIzgnan.Izgnan);
			} 
			return this.view;
		}
	}

	/// <summary>
	/// Exaltation fragment.
	/// </summary>
	public class ExaltationFragment : FragmentView
	{
		/// <summary>
		/// Ons the create view.
		/// </summary>
		/// <returns>The create view.</returns>
		/// <param name="inflater">Inflater.</param>
		/// <param name="container">Container.</param>
		/// <param name="savedInstanceState">Saved instance state.</param>
		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			if (this.view == null) {
				this.view = inflater.Inflate (Resource.Layout.LordCircleAdapter, null);
				var lv = this.view.FindViewById<ListView> (Resource.Id.listView1);
				lv.Adapter = new PlanetStateAdapter (this.Activity, PlanetTypeByZodExalt.Exaltation);
			} 
			return this.view;
		}
	}

	/// <summary>
	/// Padenie fragment.
	/// </summary>
	public class PadenieFragment : FragmentView
	{
		/// <summary>
		/// Ons the create view.
		/// </summary>
		/// <returns>The create view.</returns>
		/// <param name="inflater">Inflater.</param>
		/// <param name="container">Container.</param>
		/// <param name="savedInstanceState">Saved instance state.</param>
		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			if (this.view == null) {
				this.view = inflater.Inflate (Resource.Layout.LordCircleAdapter, null);
				var lv = this.view.FindViewById<ListView> (Resource.Id.listView1);
				lv.Adapter = new PlanetStateAdapter (this.Activity, PlanetTypeByZodPadenie.Fall);
			} 
			return this.view;
		}
	}
}
