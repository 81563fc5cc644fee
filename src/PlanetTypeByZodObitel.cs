/*
 * Keeps one entry per planet with two signs, ZodDay and ZodNight, each with a table default and a
 * user value stored in settings under its own key. The static constructor builds the Obitel list
 * of 22 entries. Each constructor appends the planet name to Prefix1 and Prefix2, looks both keys
 * up in SettingsDataContext.Sdc and uses a stored value when present. PlanetTypeByZodIzgnan reuses
 * all of this by overriding the two prefixes.
 */
using Android.App;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsPro
{
    public class PlanetTypeByZodObitel : ZodiacList
    {
        private static List<PlanetTypeByZodObitel> obitel;
        public static List<PlanetTypeByZodObitel> Obitel { get { return obitel; } }

        protected SkyInstance instancePlanet;
        private string obit1 = "Obit1";
        private string obit2 = "Obit2";
        /// <summary>
        /// Virtual so a subclass can change the key prefixes; the constructor and the Id setters go
        /// through these properties.
        /// </summary>
        public virtual string Prefix1 { get { return obit1; } set { obit1 = value; } }
        public virtual string Prefix2 { get { return obit2; } set { obit2 = value; } }
        public SkyInstance InstancePlanet { get { return instancePlanet; } }

        public PlanetTypeByZodObitel(Planet planet, Zod zodDay, Zod zodNight)
        {
            Planeta = planet;
            // Null when no SkyInstance has this planet.
            instancePlanet = SkyInstance.ListSkyInst.FirstOrDefault(f => f.PlanetEnum == Planeta);

            // Keys become, for example, Obit1Mars and Obit2Mars.
            Prefix1 = Prefix1 + planet.ToString();
            Prefix2 = Prefix2 + planet.ToString();

            // A missing key (null) keeps the table value; otherwise the stored number is converted
            // back to Zod. The two keys are checked independently, so one can be stored and the
            // other not.
            object val1 = SettingsDataContext.Sdc[Prefix1];
            if (val1 == null)
            {
                ZodDay = zodDay;
            }
            else
            {
                ZodDay = (Zod)Convert.ToInt32(val1);
            }

            object val2 = SettingsDataContext.Sdc[Prefix2];
            if (val2 == null)
            {
                ZodNight = zodNight;
            }
            else
            {
                ZodNight = (Zod)Convert.ToInt32(val2);
            }
            // Defaults are kept separately, so the table values stay known after a stored value
            // overrides ZodDay or ZodNight.
            ZodDayDefault = zodDay;
            ZodNightDefault = zodNight;
        }

        /// <summary>
        /// Ids are the enum value plus one. The setters subtract one and persist the zero-based
        /// value under the matching prefix; for example, IdZodNight = 1 stores 0 under Prefix2.
        /// </summary>
        public int IdZodDay { get { return (int)ZodDay + 1; } set { ZodDay = (Zod)value - 1; SettingsDataContext.SetInt(Prefix1, (int)ZodDay); } }
        public int IdZodNight { get { return (int)ZodNight + 1; } set { ZodNight = (Zod)value - 1; SettingsDataContext.SetInt(Prefix2, (int)ZodNight); } }
        public Planet Planeta { get; protected set; }
        public Zod ZodDay { get; protected set; }
        public Zod ZodNight { get; protected set; }
        public Zod ZodDayDefault { get; protected set; }
        public Zod ZodNightDefault { get; protected set; }


        /// <summary>
        /// Building the list reads settings for each entry, so SettingsDataContext.Sdc must be
        /// ready at first use of the type. Zod.No marks no default sign.
        /// </summary>
        static PlanetTypeByZodObitel()
        {
            var lc = new List<PlanetTypeByZodObitel>();

            lc.Add(new PlanetTypeByZodObitel(Planet.Sun, Zod.Leo, Zod.No));
            lc.Add(new PlanetTypeByZodObitel(Planet.Moon, Zod.No, Zod.Cnc));
            lc.Add(new PlanetTypeByZodObitel(Planet.Mercury, Zod.Vir, Zod.Gem));
            lc.Add(new PlanetTypeByZodObitel(Planet.Venus, Zod.Lib, Zod.Tau));
            lc.Add(new PlanetTypeByZodObitel(Planet.Mars, Zod.Sco, Zod.Ari));
            lc.Add(new PlanetTypeByZodObitel(Planet.Jupiter, Zod.Sgr, Zod.Psc));
            lc.Add(new PlanetTypeByZodObitel(Planet.Saturn, Zod.Cap, Zod.Aqr));
            lc.Add(new PlanetTypeByZodObitel(Planet.Uranus, Zod.Cap, Zod.Aqr));
            lc.Add(new PlanetTypeByZodObitel(Planet.Neptune, Zod.Sgr, Zod.Psc));
            lc.Add(new PlanetTypeByZodObitel(Planet.Pluto, Zod.Sco, Zod.Ari));
            lc.Add(new PlanetTypeByZodObitel(Planet.NodeUpTrue, Zod.No, Zod.No));
            lc.Add(new PlanetTypeByZodObitel(Planet.NodeDownTrue, Zod.No, Zod.No));
            lc.Add(new PlanetTypeByZodObitel(Planet.Hiron, Zod.Lib, Zod.Lib));
            lc.Add(new PlanetTypeByZodObitel(Planet.Fall, Zod.No, Zod.No));

            lc.Add(new PlanetTypeByZodObitel(Planet.Vesta, Zod.No, Zod.No));
            lc.Add(new PlanetTypeByZodObitel(Planet.Junona, Zod.No, Zod.No));
            lc.Add(new PlanetTypeByZodObitel(Planet.Pallada, Zod.No, Zod.No));
            lc.Add(new PlanetTypeByZodObitel(Planet.Cerera, Zod.No, Zod.No));

            lc.Add(new PlanetTypeByZodObitel(Planet.Lilit, Zod.No, Zod.No));
            lc.Add(new PlanetTypeByZodObitel(Planet.Selena, Zod.No, Zod.No));
            lc.Add(new PlanetTypeByZodObitel(Planet.WhiteMoon, Zod.No, Zod.No));

            lc.Add(new PlanetTypeByZodObitel(Planet.Prozerpina, Zod.Vir, Zod.Gem));

            obitel = lc;
        }
    }
}
