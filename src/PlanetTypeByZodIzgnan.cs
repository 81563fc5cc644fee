/*
 * Holds the Izgnan table: one entry per planet with a ZodDay and a ZodNight sign, built by the
 * static constructor into the Izgnan list of 22 entries. Loading, defaults and storing all come
 * from PlanetTypeByZodObitel; only the two key prefixes differ. Stored values therefore go under
 * keys such as Izgn1Sun and Izgn2Sun instead of the Obit ones.
 */
using System.Collections.Generic;

namespace AstrologicalChartsPro
{
    public class PlanetTypeByZodIzgnan : PlanetTypeByZodObitel
    {
        private static List<PlanetTypeByZodIzgnan> izgnan;
        public static List<PlanetTypeByZodIzgnan> Izgnan { get { return izgnan; } }
        private string izgn1 = "Izgn1";
        private string izgn2 = "Izgn2";
        /// <summary>
        /// These fields already hold their values when the base constructor appends the planet
        /// name, since field initializers run before the base constructor.
        /// </summary>
        public override string Prefix1 { get { return izgn1; } set { izgn1 = value; } }
        public override string Prefix2 { get { return izgn2; } set { izgn2 = value; } }

        /// <summary>
        /// Adds nothing; the base constructor reads stored values through the overridden prefixes.
        /// </summary>
        public PlanetTypeByZodIzgnan(Planet planet, Zod zodDay, Zod zodNight) : base(planet, zodDay, zodNight)
        {

        }
        /// <summary>
        /// As in the base class, each entry reads settings while the list is built, and Zod.No
        /// stands for no default sign.
        /// </summary>
        static PlanetTypeByZodIzgnan()
        {
            var lc = new List<PlanetTypeByZodIzgnan>();

            lc.Add(new PlanetTypeByZodIzgnan(Planet.Sun, Zod.Aqr, Zod.No));
            lc.Add(new PlanetTypeByZodIzgnan(Planet.Moon, Zod.No, Zod.Cap));
            lc.Add(new PlanetTypeByZodIzgnan(Planet.Mercury, Zod.Psc, Zod.Sgr));
            lc.Add(new PlanetTypeByZodIzgnan(Planet.Venus, Zod.Ari, Zod.Sco));
            lc.Add(new PlanetTypeByZodIzgnan(Planet.Mars, Zod.Tau, Zod.Lib));
            lc.Add(new PlanetTypeByZodIzgnan(Planet.Jupiter, Zod.Gem, Zod.Vir));
            lc.Add(new PlanetTypeByZodIzgnan(Planet.Saturn, Zod.Cnc, Zod.Leo));
            lc.Add(new PlanetTypeByZodIzgnan(Planet.Uranus, Zod.Cnc, Zod.Leo));
            lc.Add(new PlanetTypeByZodIzgnan(Planet.Neptune, Zod.Gem, Zod.Vir));
            lc.Add(new PlanetTypeByZodIzgnan(Planet.Pluto, Zod.Tau, Zod.Lib));
            lc.Add(new PlanetTypeByZodIzgnan(Planet.NodeUpTrue, Zod.No, Zod.No));
            lc.Add(new PlanetTypeByZodIzgnan(Planet.NodeDownTrue, Zod.No, Zod.No));
            lc.Add(new PlanetTypeByZodIzgnan(Planet.Hiron, Zod.Ari, Zod.Ari));
            lc.Add(new PlanetTypeByZodIzgnan(Planet.Fall, Zod.No, Zod.No));

            lc.Add(new PlanetTypeByZodIzgnan(Planet.Vesta, Zod.No, Zod.No));
            lc.Add(new PlanetTypeByZodIzgnan(Planet.Junona, Zod.No, Zod.No));
            lc.Add(new PlanetTypeByZodIzgnan(Planet.Pallada, Zod.No, Zod.No));
            lc.Add(new PlanetTypeByZodIzgnan(Planet.Cerera, Zod.No, Zod.No));

            lc.Add(new PlanetTypeByZodIzgnan(Planet.Lilit, Zod.No, Zod.No));
            lc.Add(new PlanetTypeByZodIzgnan(Planet.Selena, Zod.No, Zod.No));
            lc.Add(new PlanetTypeByZodIzgnan(Planet.WhiteMoon, Zod.No, Zod.No));

            lc.Add(new PlanetTypeByZodIzgnan(Planet.Prozerpina, Zod.Psc, Zod.Psc));

            izgnan = lc;
        }
    }
}
