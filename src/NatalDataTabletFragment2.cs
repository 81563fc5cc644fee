/*
 * The second-chart variant starts in the catalog with id CatalogId2 and overrides the four virtual
 * members. As a result, all inherited logic reads and writes Natal2, IdSelected2 and the Natal2
 * key, with NatalNumber 2.
 */
using System.Linq;
using Android.App;
using Android.Views;
using Android.OS;

namespace AstrologicalChartsPro
{
	// -- Фрагмент второй натальной карты
	public class NatalDataTabletFragment2 : NatalDataTabletFragment
	{
		public NatalDataTabletFragment2(Activity act)
			: base(act)
		{
			SelectedCatalog = StaticAstroData.Ndc.Catalogs.FirstOrDefault(f => f.IdCatalog == StaticAstroData.CatalogId2);
		}

		public override int NatalNumber { get { return 2; } }

		public override int IdSelected
		{
			get { return IdSelected2; }
			set { IdSelected2 = value; }
		}

		public override Natal NatalObject
		{
			get { return Natal2; }
			set { Natal2 = value; }
		}

		public override string KeyNatal { get { return "Natal2"; } }
	}
}
