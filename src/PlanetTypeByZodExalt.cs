/*
 * Keeps one entry per planet holding a single sign, with a built-in default and a value the user
 * can change and store in settings. The static constructor builds the Exaltation list of 22
 * entries. Each constructor reads the stored value under the key Prefix plus the planet name and
 * falls back to the default when none is stored. Prefix is virtual, so a subclass reuses this
 * logic under its own key prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsPro
{
    public class PlanetTypeByZodExalt : ZodiacList
    {
        private static List<PlanetTypeByZodExalt> exaltation;
        public static List<PlanetTypeByZodExalt> Exaltation { get { return exaltation; } }

        protected SkyInstance instancePlanet;
        private string exalt = "Exalt";
        public virtual string Prefix { get { return exalt; } set { exalt = value; } }
        public SkyInstance InstancePlanet { get { return instancePlanet; } }

        /// <summary>
        /// IdZod is ZodAll's underlying value plus one. The setter undoes the offset and stores the
        /// zero-based value, which is what the constructor reads back; setting IdZod to 3 stores 2.
        /// </summary>
        public int IdZod { get { return (int)ZodAll + 1; } set { ZodAll = (Zod)value - 1; SettingsDataContext.SetInt(Prefix, (int)ZodAll); } }
        public Planet Planeta { get; protected set; }
        public Zod ZodAll { get; protected set; }
        public Zod ZodAllDefault { get; protected set; }

        public PlanetTypeByZodExalt(Planet planet, Zod zod)
        {
            Planeta = planet;
            // Null when SkyInstance.ListSkyInst has no entry for the planet.
            instancePlanet = SkyInstance.ListSkyInst.FirstOrDefault(f => f.PlanetEnum == Planeta);
            // Prefix is read through the virtual property, and a subclass's field initializer has
            // already run by now. In a subclass the override's field therefore gets the planet
            // name, e.g. PadenSun instead of ExaltSun.
            Prefix = Prefix + planet.ToString();

            object val1 = SettingsDataContext.Sdc[Prefix];
            if (val1 == null)
            {
                ZodAll = zod;
            }
            else
            {
                ZodAll = (Zod)Convert.ToInt32(val1);
            }
            // The table default is kept even when a stored value overrides ZodAll.
            ZodAllDefault = zod;
        }

        /// <summary>
        /// Runs on first use of the type and reads settings for every entry, so
        /// SettingsDataContext.Sdc must be usable by then. Zod.No marks planets with no default
        /// sign.
        /// </summary>
        static PlanetTypeByZodExalt()
        {
            var lc = new List<PlanetTypeByZodExalt>();

            lc.Add(new PlanetTypeByZodExalt(Planet.Sun, Zod.Ari));
            lc.Add(new PlanetTypeByZodExalt(Planet.Moon, Zod.Tau));
            lc.Add(new PlanetTypeByZodExalt(Planet.Mercury, Zod.Vir));
            lc.Add(new PlanetTypeByZodExalt(Planet.Venus, Zod.Psc));
            lc.Add(new PlanetTypeByZodExalt(Planet.Mars, Zod.Cap));
            lc.Add(new PlanetTypeByZodExalt(Planet.Jupiter, Zod.Cnc));
            lc.Add(new PlanetTypeByZodExalt(Planet.Saturn, Zod.Lib));
            lc.Add(new PlanetTypeByZodExalt(Planet.Uranus, Zod.Sco));
            lc.Add(new PlanetTypeByZodExalt(Planet.Neptune, Zod.Aqr));
            lc.Add(new PlanetTypeByZodExalt(Planet.Pluto, Zod.Leo));
            lc.Add(new PlanetTypeByZodExalt(Planet.NodeUpTrue, Zod.Gem));
            lc.Add(new PlanetTypeByZodExalt(Planet.NodeDownTrue, Zod.Sgr));
            lc.Add(new PlanetTypeByZodExalt(Planet.Hiron, Zod.Sgr));
            lc.Add(new PlanetTypeByZodExalt(Planet.Fall, Zod.No));

            lc.Add(new PlanetTypeByZodExalt(Planet.Vesta, Zod.No));
            lc.Add(new PlanetTypeByZodExalt(Planet.Junona, Zod.No));
            lc.Add(new PlanetTypeByZodExalt(Planet.Pallada, Zod.No));
            lc.Add(new PlanetTypeByZodExalt(Planet.Cerera, Zod.No));

            lc.Add(new PlanetTypeByZodExalt(Planet.Lilit, Zod.Sco));
            lc.Add(new PlanetTypeByZodExalt(Planet.Selena, Zod.No));
            lc.Add(new PlanetTypeByZodExalt(Planet.WhiteMoon, Zod.Tau));

            lc.Add(new PlanetTypeByZodExalt(Planet.Prozerpina, Zod.No));

            exaltation = lc;
        }
    }
}
