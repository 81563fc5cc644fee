/*
 * Builds four lists of planet-to-planet links for the current chart and shows each list in its own
 * tab. For every sky object, its degree from the current ephemeris (StaticAstroData.Eph) decides
 * which sign it stands in. The link then points from the object to the planet that sign assigns:
 * its Manager, its Desposit, the planet exalted there or the planet in fall there. The exaltation
 * and fall lists first gather one table entry per sign and then pair objects through those
 * entries. Each list is handed to a ChainPlanetFragment, and the tabs appear in the order the
 * lists are built.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;
using Android.OS;


namespace AstrologicalChartsPro
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ChainPlanetActivity : MyTabActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Only objects that are the Manager of at least one sign take part, and each gives the
            // pair (object, Manager of the sign it occupies). An object that manages no sign is
            // skipped even though it stands in some sign.
            List<ChainPlanetItem> listCosac = new List<ChainPlanetItem>();
            foreach (var inst in SkyInstance.ListSkyInst)
            {
                if (Zodiac.zodiacs.Any(z => z.Manager == inst.PlanetEnum))
                {
                    var zod = StaticAstroData.GetZodiac(inst.PropertyFuncDegree(StaticAstroData.Eph));
                    listCosac.Add(new ChainPlanetItem(inst.PlanetEnum, zod.Manager));
                }
            }

            // Same rule as the Manager list, using the Desposit field: the object must be the
            // Desposit of some sign, and it is linked to the Desposit of its own sign.
            List<ChainPlanetItem> listDesposit = new List<ChainPlanetItem>();
            foreach (var inst in SkyInstance.ListSkyInst)
            {
                if (Zodiac.zodiacs.Any(z => z.Desposit == inst.PlanetEnum))
                {
                    var zod = StaticAstroData.GetZodiac(inst.PropertyFuncDegree(StaticAstroData.Eph));
                    listDesposit.Add(new ChainPlanetItem(inst.PlanetEnum, zod.Desposit));
                }
            }
            List<ChainPlanetItem> listExalt = new List<ChainPlanetItem>();
            // Holds one exaltation entry per sign, taken as the first match in
            // PlanetTypeByZodExalt.Exaltation. Signs with no entry are left out, and where a sign
            // has several entries only the first is kept.
            List<PlanetTypeByZodExalt> listPlanetExalt = new List<PlanetTypeByZodExalt>();
            foreach (var zd in Zodiac.zodiacs)
            {
                var exalt = PlanetTypeByZodExalt.Exaltation.FirstOrDefault(e => e.ZodAll == zd.Zodiak);
                if (exalt != null)
                {
                    listPlanetExalt.Add(exalt);
                }
            }

            foreach (var inst in SkyInstance.ListSkyInst)
            {
                var value = inst.PropertyFuncDegree(StaticAstroData.Eph);
                var zod = StaticAstroData.GetZodiac(value);

                // zodExalt is the entry for the sign the object stands in, and instExalt is the
                // entry whose Planeta is the object itself. A link is added only when both exist
                // and the object's own entry is not Zod.No. The target is the planet exalted in
                // the occupied sign.
                var zodExalt = listPlanetExalt.FirstOrDefault(e => e.ZodAll == zod.Zodiak);
                var instExalt = listPlanetExalt.FirstOrDefault(e => e.Planeta == inst.PlanetEnum);
                if (zodExalt != null && instExalt != null && instExalt.ZodAll != Zod.No)
                {
                    listExalt.Add(new ChainPlanetItem(inst.PlanetEnum, zodExalt.Planeta));
                }
            }
            // Same two-step build as the exaltation list, using PlanetTypeByZodPadenie.Fall; the
            // loop variables keep the exaltation names but hold fall entries.
            List<ChainPlanetItem> listPadenie1 = new List<ChainPlanetItem>();
            List<PlanetTypeByZodPadenie> listPlanetFall = new List<PlanetTypeByZodPadenie>();
            foreach (var zd in Zodiac.zodiacs)
            {
                var fall = PlanetTypeByZodPadenie.Fall.FirstOrDefault(e => e.ZodAll == zd.Zodiak);
                if (fall != null)
                {
                    listPlanetFall.Add(fall);
                }
            }
            foreach (var inst in SkyInstance.ListSkyInst)
            {
                var value = inst.PropertyFuncDegree(StaticAstroData.Eph);
                var zod = StaticAstroData.GetZodiac(value);

                var zodExalt = listPlanetFall.FirstOrDefault(e => e.ZodAll == zod.Zodiak);
                var instExalt = listPlanetFall.FirstOrDefault(e => e.Planeta == inst.PlanetEnum);
                if (zodExalt != null && instExalt != null && instExalt.ZodAll != Zod.No)
                {
                    listPadenie1.Add(new ChainPlanetItem(inst.PlanetEnum, zodExalt.Planeta));
                }
            }

            // Tabs are created with icon 0, and the four resource strings title them in the same
            // order as the lists above.
            CreateTab(new ChainPlanetFragment(this, listCosac), GetString(Resource.String.ChainManag), 0);
            CreateTab(new ChainPlanetFragment(this, listDesposit), GetString(Resource.String.ChainDespos), 0);
            CreateTab(new ChainPlanetFragment(this, listExalt), GetString(Resource.String.ChainExalta), 0);
            CreateTab(new ChainPlanetFragment(this, listPadenie1), GetString(Resource.String.ChainPadeni), 0);
        }

    }
}
