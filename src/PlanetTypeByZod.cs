/*
 * Holds fixed tables that map each of twelve signs to the planets ruling parts of it, and picks a
 * planet from a sign and a degree within that sign. Term splits a sign into five spans at four
 * ascending bounds and has three table variants, chosen by the shared static TermNumber that the
 * static constructor loads from settings. Phas splits a sign into three 10-degree spans, and Trip
 * picks by day or night birth. Trip also reads Term.TermNumber, so changing that property alters
 * both Term and Trip results. Each lookup throws if the sign is not a key of its table.
 */
using System;
using System.Collections.Generic;

namespace AstrologicalChartsPro
{
    /// <summary>
    /// One row of a term table: Planet1 to Planet5 own the five spans of a sign, and Degree1 to
    /// Degree4 are the exclusive upper bounds between them, which must ascend for the cascade in
    /// GetPlanet to pick the right span.
    /// </summary>
    public class Term
    {
        /// <summary>
        /// Selects the table in GetPlanet: 0 or below uses terms1, exactly 1 uses terms2, and any
        /// other positive value uses terms3. It is read on every call, so setting it later takes
        /// effect without rebuilding the tables.
        /// </summary>
        public static int TermNumber { get; set; }
        static Dictionary<Zod, Term> terms1 = new Dictionary<Zod, Term>();
        static Dictionary<Zod, Term> terms2 = new Dictionary<Zod, Term>();
        static Dictionary<Zod, Term> terms3 = new Dictionary<Zod, Term>();
        static Term()
        {
            // Runs once, before the first use of Term. A null setting converts to 0 and selects
            // terms1, while a non-numeric value makes Convert throw, and an exception in a static
            // constructor leaves Term unusable for the rest of the process.
            TermNumber = Convert.ToInt32(SettingsDataContext.Sdc["GrebCherva"]);
            // Each row reads planet, bound, planet, bound and so on, ending with a planet. In
            // Aries, degrees below 6 give Jupiter, 6 up to below 12 give Venus, and 25 and above
            // give Saturn.
            terms1.Add(Zod.Ari, new Term(Planet.Jupiter, 6, Planet.Venus, 12, Planet.Mercury, 20, Planet.Mars, 25, Planet.Saturn));
            terms1.Add(Zod.Tau, new Term(Planet.Venus, 8, Planet.Mercury, 14, Planet.Jupiter, 22, Planet.Saturn, 27, Planet.Mars));
            terms1.Add(Zod.Gem, new Term(Planet.Mercury, 6, Planet.Jupiter, 12, Planet.Venus, 17, Planet.Mars, 24, Planet.Saturn));
            terms1.Add(Zod.Cnc, new Term(Planet.Mars, 7, Planet.Venus, 13, Planet.Mercury, 19, Planet.Jupiter, 26, Planet.Saturn));
            terms1.Add(Zod.Leo, new Term(Planet.Jupiter, 6, Planet.Venus, 11, Planet.Saturn, 18, Planet.Mercury, 24, Planet.Mars));
            terms1.Add(Zod.Vir, new Term(Planet.Mercury, 7, Planet.Venus, 17, Planet.Jupiter, 21, Planet.Mars, 28, Planet.Saturn));
            terms1.Add(Zod.Lib, new Term(Planet.Saturn, 6, Planet.Mercury, 14, Planet.Jupiter, 21, Planet.Venus, 28, Planet.Mars));
            terms1.Add(Zod.Sco, new Term(Planet.Mars, 7, Planet.Venus, 11, Planet.Mercury, 19, Planet.Jupiter, 24, Planet.Saturn));
            terms1.Add(Zod.Sgr, new Term(Planet.Jupiter, 12, Planet.Venus, 17, Planet.Mercury, 21, Planet.Saturn, 26, Planet.Mars));
            terms1.Add(Zod.Cap, new Term(Planet.Mercury, 7, Planet.Jupiter, 14, Planet.Venus, 22, Planet.Saturn, 26, Planet.Mars));
            terms1.Add(Zod.Aqr, new Term(Planet.Mercury, 7, Planet.Venus, 13, Planet.Jupiter, 20, Planet.Mars, 25, Planet.Saturn));
            terms1.Add(Zod.Psc, new Term(Planet.Venus, 12, Planet.Jupiter, 16, Planet.Mercury, 19, Planet.Mars, 28, Planet.Saturn));

            // Apart from the Gem and Sco rows, terms2 and terms3 hold the same bounds and planets,
            // so switching TermNumber between 1 and 2 changes Term results only for those two
            // signs.
            terms2.Add(Zod.Ari, new Term(Planet.Jupiter, 6, Planet.Venus, 14, Planet.Mercury, 21, Planet.Mars, 26, Planet.Saturn));
            terms2.Add(Zod.Tau, new Term(Planet.Venus, 8, Planet.Mercury, 15, Planet.Jupiter, 22, Planet.Saturn, 26, Planet.Mars));
            terms2.Add(Zod.Gem, new Term(Planet.Mercury, 7, Planet.Jupiter, 14, Planet.Venus, 21, Planet.Saturn, 25, Planet.Mars));
            terms2.Add(Zod.Cnc, new Term(Planet.Mars, 6, Planet.Jupiter, 13, Planet.Mercury, 20, Planet.Venus, 27, Planet.Saturn));
            terms2.Add(Zod.Leo, new Term(Planet.Saturn, 6, Planet.Mercury, 13, Planet.Venus, 19, Planet.Jupiter, 25, Planet.Mars));
            terms2.Add(Zod.Vir, new Term(Planet.Mercury, 7, Planet.Venus, 13, Planet.Jupiter, 18, Planet.Saturn, 24, Planet.Mars));
            terms2.Add(Zod.Lib, new Term(Planet.Saturn, 6, Planet.Venus, 11, Planet.Jupiter, 19, Planet.Mercury, 24, Planet.Mars));
            terms2.Add(Zod.Sco, new Term(Planet.Mars, 6, Planet.Jupiter, 14, Planet.Venus, 21, Planet.Mercury, 27, Planet.Saturn));
            terms2.Add(Zod.Sgr, new Term(Planet.Jupiter, 8, Planet.Venus, 14, Planet.Mercury, 19, Planet.Saturn, 25, Planet.Mars));
            terms2.Add(Zod.Cap, new Term(Planet.Venus, 6, Planet.Mercury, 12, Planet.Jupiter, 19, Planet.Mars, 25, Planet.Saturn));
            terms2.Add(Zod.Aqr, new Term(Planet.Saturn, 6, Planet.Mercury, 12, Planet.Venus, 20, Planet.Jupiter, 25, Planet.Mars));
            terms2.Add(Zod.Psc, new Term(Planet.Venus, 8, Planet.Jupiter, 14, Planet.Mercury, 20, Planet.Mars, 26, Planet.Saturn));

            terms3.Add(Zod.Ari, new Term(Planet.Jupiter, 6, Planet.Venus, 14, Planet.Mercury, 21, Planet.Mars, 26, Planet.Saturn));
            terms3.Add(Zod.Tau, new Term(Planet.Venus, 8, Planet.Mercury, 15, Planet.Jupiter, 22, Planet.Saturn, 26, Planet.Mars));
            terms3.Add(Zod.Gem, new Term(Planet.Mercury, 7, Planet.Jupiter, 13, Planet.Venus, 20, Planet.Mars, 26, Planet.Saturn));
            terms3.Add(Zod.Cnc, new Term(Planet.Mars, 6, Planet.Jupiter, 13, Planet.Mercury, 20, Planet.Venus, 27, Planet.Saturn));
            terms3.Add(Zod.Leo, new Term(Planet.Saturn, 6, Planet.Mercury, 13, Planet.Venus, 19, Planet.Jupiter, 25, Planet.Mars));
            terms3.Add(Zod.Vir, new Term(Planet.Mercury, 7, Planet.Venus, 13, Planet.Jupiter, 18, Planet.Saturn, 24, Planet.Mars));
            terms3.Add(Zod.Lib, new Term(Planet.Saturn, 6, Planet.Venus, 11, Planet.Jupiter, 19, Planet.Mercury, 24, Planet.Mars));
            terms3.Add(Zod.Sco, new Term(Planet.Mars, 6, Planet.Jupiter, 12, Planet.Venus, 21, Planet.Mercury, 24, Planet.Saturn));
            terms3.Add(Zod.Sgr, new Term(Planet.Jupiter, 8, Planet.Venus, 14, Planet.Mercury, 19, Planet.Saturn, 25, Planet.Mars));
            terms3.Add(Zod.Cap, new Term(Planet.Venus, 6, Planet.Mercury, 12, Planet.Jupiter, 19, Planet.Mars, 25, Planet.Saturn));
            terms3.Add(Zod.Aqr, new Term(Planet.Saturn, 6, Planet.Mercury, 12, Planet.Venus, 20, Planet.Jupiter, 25, Planet.Mars));
            terms3.Add(Zod.Psc, new Term(Planet.Venus, 8, Planet.Jupiter, 14, Planet.Mercury, 20, Planet.Mars, 26, Planet.Saturn));
        }

        public int Degree1 { get; private set; }
        public Planet Planet1 { get; private set; }
        public int Degree2 { get; private set; }
        public Planet Planet2 { get; private set; }
        public int Degree3 { get; private set; }
        public Planet Planet3 { get; private set; }
        public int Degree4 { get; private set; }
        public Planet Planet4 { get; private set; }
        public Planet Planet5 { get; private set; }
        /// <summary>
        /// Returns the very dictionary GetPlanet reads, so a caller that adds or removes entries
        /// changes every later lookup.
        /// </summary>
        public static Dictionary<Zod, Term> Terms1
        {
            get { return terms1; }
        }
        public static Dictionary<Zod, Term> Terms2
        {
            get { return terms2; }
        }
        public static Dictionary<Zod, Term> Terms3
        {
            get { return terms3; }
        }

        /// <summary>
        /// Stores the values as given, without checking that the bounds ascend or stay within a
        /// sign.
        /// </summary>
        public Term(Planet pl1, int dgr1, Planet pl2, int dgr2, Planet pl3, int dgr3, Planet pl4, int dgr4, Planet pl5)
        {
            Planet1 = pl1;
            Degree1 = dgr1;
            Planet2 = pl2;
            Degree2 = dgr2;
            Planet3 = pl3;
            Degree3 = dgr3;
            Planet4 = pl4;
            Degree4 = dgr4;
            Planet5 = pl5;
        }

        /// <summary>
        /// TableValuesRow passes the angle's offset within its sign, and the cascade returns the
        /// first span whose bound exceeds it. With terms1, Tau at 14.0 fails 14 &lt; 8, fails 14
        /// &lt; 14 and passes 14 &lt; 22, giving Jupiter.
        /// </summary>
        public static Planet GetPlanet(Zodiac zod, double degree)
        {
            Dictionary<Zod, Term> dictionary;
            if (TermNumber > 0)
            {
                if (TermNumber == 1)
                {
                    dictionary = terms2;
                }
                else
                {
                    dictionary = terms3;
                }
            }
            else
            {
                dictionary = terms1;
            }
            var term = dictionary[zod.Zodiak];
            if (degree < term.Degree1)
            {
                return term.Planet1;
            }
            else if (degree < term.Degree2)
            {
                return term.Planet2;
            }
            else if (degree < term.Degree3)
            {
                return term.Planet3;
            }
            else if (degree < term.Degree4)
            {
                return term.Planet4;
            }
            else
            {
                // Degrees at or above Degree4, including any value of 30 or more, fall through to
                // Planet5, and negative degrees get Planet1.
                return term.Planet5;
            }
        }
    }

    public class Phas
    {
        /// <summary>
        /// Read in order across the rows, the planets repeat one seven-planet cycle (Mars, Sun,
        /// Venus, Mercury, Moon, Saturn, Jupiter), so each row continues where the previous one
        /// ended and Sco repeats Ari.
        /// </summary>
        static Dictionary<Zod, Phas> phases = new Dictionary<Zod, Phas>();
        static Phas()
        {
            phases.Add(Zod.Ari, new Phas(Planet.Mars, Planet.Sun, Planet.Venus));
            phases.Add(Zod.Tau, new Phas(Planet.Mercury, Planet.Moon, Planet.Saturn));
            phases.Add(Zod.Gem, new Phas(Planet.Jupiter, Planet.Mars, Planet.Sun));
            phases.Add(Zod.Cnc, new Phas(Planet.Venus, Planet.Mercury, Planet.Moon));
            phases.Add(Zod.Leo, new Phas(Planet.Saturn, Planet.Jupiter, Planet.Mars));
            phases.Add(Zod.Vir, new Phas(Planet.Sun, Planet.Venus, Planet.Mercury));
            phases.Add(Zod.Lib, new Phas(Planet.Moon, Planet.Saturn, Planet.Jupiter));
            phases.Add(Zod.Sco, new Phas(Planet.Mars, Planet.Sun, Planet.Venus));
            phases.Add(Zod.Sgr, new Phas(Planet.Mercury, Planet.Moon, Planet.Saturn));
            phases.Add(Zod.Cap, new Phas(Planet.Jupiter, Planet.Mars, Planet.Sun));
            phases.Add(Zod.Aqr, new Phas(Planet.Venus, Planet.Mercury, Planet.Moon));
            phases.Add(Zod.Psc, new Phas(Planet.Saturn, Planet.Jupiter, Planet.Mars));
        }
        public Phas(Planet pl1, Planet pl2, Planet pl3)
        {
            Planet1 = pl1;
            Planet2 = pl2;
            Planet3 = pl3;
        }
        public Planet Planet1 { get; private set; }
        public Planet Planet2 { get; private set; }
        public Planet Planet3 { get; private set; }
        public static Dictionary<Zod, Phas> Phases
        {
            get { return phases; }
        }
        /// <summary>
        /// Bounds are exclusive: 9.99 gives Planet1, exactly 10 gives Planet2, and 20 or more,
        /// including anything past 30, gives Planet3. Tau at 15 returns Moon.
        /// </summary>
        public static Planet GetPlanet(Zodiac zod, double degree)
        {
            Phas phase = phases[zod.Zodiak];
            if (degree < 10)
            {
                return phase.Planet1;
            }
            else if (degree < 20)
            {
                return phase.Planet2;
            }
            else
            {
                return phase.Planet3;
            }
        }
    }

    public class Trip
    {
        /// <summary>
        /// Rows repeat every four signs, so Ari, Leo and Sgr share the same day and night pair.
        /// </summary>
        static Dictionary<Zod, Trip> trips = new Dictionary<Zod, Trip>();
        static Trip()
        {
            trips.Add(Zod.Ari, new Trip(Planet.Sun, Planet.Jupiter));
            trips.Add(Zod.Tau, new Trip(Planet.Venus, Planet.Moon));
            trips.Add(Zod.Gem, new Trip(Planet.Saturn, Planet.Mercury));
            trips.Add(Zod.Cnc, new Trip(Planet.Venus, Planet.Mars));
            trips.Add(Zod.Leo, new Trip(Planet.Sun, Planet.Jupiter));
            trips.Add(Zod.Vir, new Trip(Planet.Venus, Planet.Moon));
            trips.Add(Zod.Lib, new Trip(Planet.Saturn, Planet.Mercury));
            trips.Add(Zod.Sco, new Trip(Planet.Venus, Planet.Mars));
            trips.Add(Zod.Sgr, new Trip(Planet.Sun, Planet.Jupiter));
            trips.Add(Zod.Cap, new Trip(Planet.Venus, Planet.Moon));
            trips.Add(Zod.Aqr, new Trip(Planet.Saturn, Planet.Mercury));
            trips.Add(Zod.Psc, new Trip(Planet.Venus, Planet.Mars));
        }
        public Trip(Planet day, Planet night)
        {
            PlanetDay = day;
            PlanetNight = night;
        }
        public Planet PlanetDay { get; private set; }
        public Planet PlanetNight { get; private set; }
        public static Dictionary<Zod, Trip> Trips
        {
            get { return trips; }
        }

        public static Planet GetPlanet(Zodiac zod, EphemeridesMidle eph)
        {
            Trip trip = trips[zod.Zodiak];
            // With the second terms variant, the water signs always get Mars regardless of day
            // or night birth.
            if (Term.TermNumber == 1)
            {
                // The night planet of these three signs is already Mars, so this override only
                // changes day births, which would otherwise get Venus. Only a TermNumber of
                // exactly 1 triggers it; other positive values select terms3 and leave the day and
                // night choice alone.
                if (zod.Zodiak == Zod.Cnc || zod.Zodiak == Zod.Sco || zod.Zodiak == Zod.Psc)
                {
                    return Planet.Mars;
                }
            }
            if (eph.DayBirth())
            {
                return trip.PlanetDay;
            }
            else
            {
                return trip.PlanetNight;
            }
        }
    }
}
