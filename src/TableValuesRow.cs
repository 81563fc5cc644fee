/*
 * Builds one display row of a dignities table for a chart angle. It formats the angle, finds its
 * sign and, for that sign, looks up resource ids of planets from the Obitel, Exaltation, Trip,
 * Term, Phas, Izgnan and Fall tables. The base constructor does the lookups through Init, and the
 * two other constructors chain to it and add a planet icon or a house label plus a text color. An
 * id stays 0 when no planet or resource is found.
 */
using System;
using System.Linq;
using Android.Graphics;

namespace AstrologicalChartsPro
{
    public class TableValuesRow
    {
        public double Value { get; private set; }
        public string ValueShow { get; private set; }
        public Zodiac Zodiak { get; private set; }
        public int IdObitel { get; private set; }
        public int IdExalt { get; private set; }
        public int IdTrip { get; private set; }
        public int IdTerm { get; private set; }
        public int IdPhas { get; private set; }
        public int IdIzgnan { get; private set; }
        public int IdPaden { get; private set; }
        public Color TextColor { get; private set; }
        public int IdPlanet { get; private set; }
        public string HouseName { get; private set; }

        Planet obitel;
        Planet exalt;
        Planet trip;
        Planet term;
        Planet phas;
        Planet izgnan;
        Planet paden;

        public TableValuesRow(double ang, EphemeridesMidle eph)
        {
            Value = ang;
            InfoResult ii = StaticAstroData.ToDegreeMinuteZod(ang);
            Zodiak = ii.Zod;
            ValueShow = ii.Value;
            // Init recomputes Zodiak with GetZodiac and overwrites the sign taken from
            // ToDegreeMinuteZod, while ValueShow keeps the formatted text.
            Init(eph);
        }

        public TableValuesRow(SkyInstanceNameValue inst, EphemeridesMidle eph, bool horar = false)
            : this((double)inst.Value, eph)
        {
            // Horary rows take the icon from the sky instance itself, and other rows use the
            // value's ResId.
            IdPlanet = horar ? inst.Instance.GetResourceId() : inst.ResId;
            // Blue marks entries flagged IsSecond, but never in horary mode; other rows follow the
            // dark-mode text color.
            if (inst.IsSecond && !horar)
            {
                TextColor = Color.Blue;
            }
            else
            {
                if (StaticAstroData.IsDarkMode)
                {
                    TextColor = Color.White;
                }
                else
                {
                    TextColor = Color.Black;
                }
            }
        }

        public TableValuesRow(House hh, double ang, EphemeridesMidle eph, bool horar = false)
            : this(ang, eph)
        {
            if (hh == House.Asc)
            {
                HouseName = hh.ToString();
            }
            else if (hh == House.Mc)
            {
                HouseName = hh.ToString() + " ";
            }
            else
            {
                HouseName = " " + hh.ToString() + " ";
            }
            if (EphemeridesMidle.Equals(eph, StaticAstroData.Eph2) && !horar)
            {
                TextColor = Color.Blue;
            }
            else
            {
                if (StaticAstroData.IsDarkMode)
                {
                    TextColor = Color.White;
                }
                else
                {
                    TextColor = Color.Black;
                }
            }
        }

        void Init(EphemeridesMidle eph)
        {
            Zodiak = StaticAstroData.GetZodiac(Value);
            // This is the offset of Value from the sign's Angle, and it is passed to Term and
            // Phas, whose bounds count from 0 within a sign. A Value of 45 with an Angle of 30
            // gives 15.
            double gradSec = Value - Zodiak.Angle;
            // Matches the sign on either the day or the night entry and takes the first match.
            // FirstOrDefault gives null when nothing matches, which leaves the id at 0.
            var plObit = PlanetTypeByZodObitel.Obitel.FirstOrDefault(z => z.ZodDay == Zodiak.Zodiak || z.ZodNight == Zodiak.Zodiak);
            if (plObit != null)
            {
                obitel = plObit.Planeta;
                IdObitel = plObit.InstancePlanet.GetResourceId();
            }
            var plExal = PlanetTypeByZodExalt.Exaltation.FirstOrDefault(z => z.ZodAll == Zodiak.Zodiak);
            if (plExal != null)
            {
                exalt = plExal.Planeta;
                IdExalt = plExal.InstancePlanet.GetResourceId();
            }
            // Trip also depends on the ephemerides' day-birth check, so the same angle can give
            // different Trip ids for different charts.
            trip = Trip.GetPlanet(Zodiak, eph);
            IdTrip = GetId(trip);
            term = Term.GetPlanet(Zodiak, gradSec);
            IdTerm = GetId(term);
            phas = Phas.GetPlanet(Zodiak, gradSec);
            IdPhas = GetId(phas);
            var plIzg = PlanetTypeByZodIzgnan.Izgnan.FirstOrDefault(z => z.ZodDay == Zodiak.Zodiak || z.ZodNight == Zodiak.Zodiak);
            if (plIzg != null)
            {
                izgnan = plIzg.Planeta;
                IdIzgnan = plIzg.InstancePlanet.GetResourceId();
            }
            var plPa = PlanetTypeByZodPadenie.Fall.FirstOrDefault(z => z.ZodAll == Zodiak.Zodiak);
            if (plPa != null)
            {
                paden = plPa.Planeta;
                IdPaden = plPa.InstancePlanet.GetResourceId();
            }
        }

        /// <summary>
        /// Resolves a planet through the first SkyInstance with that PlanetEnum and returns 0 when
        /// none exists, the same value that unmatched table lookups leave.
        /// </summary>
        public int GetId(Planet pl)
        {
            SkyInstance inst = SkyInstance.ListAllInst.FirstOrDefault(i => i.PlanetEnum == pl);
            if (inst != null)
            {
                return inst.GetResourceId();
            }
            return 0;
        }
    }
}
