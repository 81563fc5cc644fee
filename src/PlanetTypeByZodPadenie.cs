/*
 * Holds the Padenie table: one sign per planet with a default and a stored user value, built by
 * the static constructor into the Fall list of 22 entries. Everything except the key prefix comes
 * from PlanetTypeByZodExalt. Overriding Prefix sends stored values to keys such as PadenMoon,
 * separate from the Exalt ones.
 */
using System.Collections.Generic;

namespace AstrologicalChartsPro
{
    public class PlanetTypeByZodPadenie : PlanetTypeByZodExalt
    {
        private static List<PlanetTypeByZodPadenie> fall;
        public static List<PlanetTypeByZodPadenie> Fall { get { return fall; } }

        private string paden = "Paden";
        /// <summary>
        /// The base constructor appends the planet name to this property and reads settings with
        /// it, and the IdZod setter writes with it. The field is initialised before the base
        /// constructor runs.
        /// </summary>
        public override string Prefix { get { return paden; } set { paden = value; } }

        public PlanetTypeByZodPadenie(Planet planet, Zod zod) : base(planet, zod)
        {

        }

        /// <summary>
        /// Reading Fall builds the list on first use, reading settings for each entry; Zod.No marks
        /// no default sign.
        /// </summary>
        static PlanetTypeByZodPadenie()
        {
            var lc = new List<PlanetTypeByZodPadenie>();

            lc.Add(new PlanetTypeByZodPadenie(Planet.Sun, Zod.Lib));
            lc.Add(new PlanetTypeByZodPadenie(Planet.Moon, Zod.Sco));
            lc.Add(new PlanetTypeByZodPadenie(Planet.Mercury, Zod.Psc));
            lc.Add(new PlanetTypeByZodPadenie(Planet.Venus, Zod.Vir));
            lc.Add(new PlanetTypeByZodPadenie(Planet.Mars, Zod.Cnc));
            lc.Add(new PlanetTypeByZodPadenie(Planet.Jupiter, Zod.Cap));
            lc.Add(new PlanetTypeByZodPadenie(Planet.Saturn, Zod.Ari));
            lc.Add(new PlanetTypeByZodPadenie(Planet.Uranus, Zod.Tau));
            lc.Add(new PlanetTypeByZodPadenie(Planet.Neptune, Zod.Leo));
            lc.Add(new PlanetTypeByZodPadenie(Planet.Pluto, Zod.Aqr));
            lc.Add(new PlanetTypeByZodPadenie(Planet.NodeUpTrue, Zod.Sgr));
            lc.Add(new PlanetTypeByZodPadenie(Planet.NodeDownTrue, Zod.Gem));
            lc.Add(new PlanetTypeByZodPadenie(Planet.Hiron, Zod.Gem));
            lc.Add(new PlanetTypeByZodPadenie(Planet.Fall, Zod.No));

            lc.Add(new PlanetTypeByZodPadenie(Planet.Vesta, Zod.No));
            lc.Add(new PlanetTypeByZodPadenie(Planet.Junona, Zod.No));
            lc.Add(new PlanetTypeByZodPadenie(Planet.Pallada, Zod.No));
            lc.Add(new PlanetTypeByZodPadenie(Planet.Cerera, Zod.No));

            lc.Add(new PlanetTypeByZodPadenie(Planet.Lilit, Zod.Tau));
            lc.Add(new PlanetTypeByZodPadenie(Planet.Selena, Zod.No));
            lc.Add(new PlanetTypeByZodPadenie(Planet.WhiteMoon, Zod.Psc));

            lc.Add(new PlanetTypeByZodPadenie(Planet.Prozerpina, Zod.No));

            fall = lc;
        }
    }
}
