using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace DataGen
{
    /// <summary>
    /// Debian's Swiss Ephemeris library (package libswe2.0) and its data files (package
    /// swe-basic-data). The library keeps its state per thread, so each thread that calls it runs
    /// Init first.
    /// </summary>
    static class Swe
    {
        const string Lib = "libswe.so.2";
        public const int FlgSwieph = 2, FlgHelctr = 8, FlgSpeed = 256;
        const int SidmLahiri = 1, NodbitMean = 1;

        /// <summary>
        /// Body number of Eris, which is not in swe-basic-data: Prepare adds its Kepler elements
        /// to a copy of the fictitious-body file seorbel.txt, after the bodies listed there.
        /// </summary>
        public static int Eris { get; private set; }

        static string ephePath;

        [ThreadStatic] static double[] xx, xnasc, xndsc, xperi, xaphe;
        [ThreadStatic] static StringBuilder serr;

        [DllImport(Lib)] static extern void swe_set_ephe_path(string path);
        [DllImport(Lib)] static extern void swe_set_sid_mode(int sidMode, double t0, double ayanT0);
        [DllImport(Lib)] static extern int swe_calc_ut(double tjdUt, int ipl, int iflag, double[] xx, StringBuilder serr);
        [DllImport(Lib)] static extern int swe_nod_aps_ut(double tjdUt, int ipl, int iflag, int method, double[] xnasc, double[] xndsc, double[] xperi, double[] xaphe, StringBuilder serr);
        [DllImport(Lib)] static extern int swe_fixstar2_ut(StringBuilder star, double tjdUt, int iflag, double[] xx, StringBuilder serr);
        [DllImport(Lib)] static extern int swe_fixstar2_mag(StringBuilder star, out double mag, StringBuilder serr);
        [DllImport(Lib)] public static extern double swe_sidtime(double tjdUt);
        [DllImport(Lib)] static extern int swe_get_ayanamsa_ex_ut(double tjdUt, int iflag, out double daya, StringBuilder serr);

        /// <summary>
        /// Checks for the data files in Debian's folder and writes the copy of seorbel.txt with Eris
        /// into a new temporary folder, which comes first in the search path. Returns that folder;
        /// the caller deletes it.
        /// </summary>
        public static string Prepare()
        {
            var ephe = "/usr/share/libswe/ephe";
            if (!File.Exists(Path.Combine(ephe, "sepl_18.se1")))
            {
                throw new InvalidOperationException("Swiss Ephemeris files not found in " + ephe + " (Debian package swe-basic-data)");
            }
            var lines = File.ReadAllLines(Path.Combine(ephe, "seorbel.txt")).ToList();
            // The library numbers the element lines from 40 on, skipping blank and comment lines.
            Eris = 40 + lines.Select(l => l.Trim(' ', '\t', '\r')).Count(l => l.Length > 0 && l[0] != '#');
            // Eris (136199): osculating elements of epoch JD 2459000.5 (2020-05-31), equinox J2000:
            // mean anomaly, semi-major axis (AU), eccentricity, argument of perihelion, ascending
            // node, inclination.
            lines.Add("2459000.5, J2000, 205.989, 67.864, 0.43607, 151.639, 35.951, 44.040, Eris");
            var tmp = Directory.CreateTempSubdirectory("datagen-ephe").FullName;
            File.WriteAllLines(Path.Combine(tmp, "seorbel.txt"), lines);
            ephePath = tmp + ":" + ephe;
            return tmp;
        }

        public static void Init()
        {
            xx = new double[6];
            xnasc = new double[6];
            xndsc = new double[6];
            xperi = new double[6];
            xaphe = new double[6];
            serr = new StringBuilder(256);
            swe_set_ephe_path(ephePath);
            swe_set_sid_mode(SidmLahiri, 0, 0);
        }

        /// <summary>
        /// Longitude, latitude, distance and their daily speeds of a body (tropical, apparent,
        /// equinox of date). The array is reused by the next call on the same thread.
        /// </summary>
        public static double[] Calc(double jdUt, int body, int flags)
        {
            if (swe_calc_ut(jdUt, body, flags, xx, serr) < 0)
            {
                throw new InvalidOperationException("swe_calc_ut " + body + " at JD " + jdUt + ": " + serr);
            }
            return xx;
        }

        /// <summary>
        /// Lahiri ayanamsa of date, nutation included, so that it comes off the apparent
        /// longitudes of Calc.
        /// </summary>
        public static double Ayanamsa(double jdUt)
        {
            if (swe_get_ayanamsa_ex_ut(jdUt, FlgSwieph, out double daya, serr) < 0)
            {
                throw new InvalidOperationException("swe_get_ayanamsa_ex_ut at JD " + jdUt + ": " + serr);
            }
            return daya;
        }

        /// <summary>Geocentric longitudes of the mean ascending and descending node of a planet.</summary>
        public static (double Up, double Down) Nodes(double jdUt, int body)
        {
            if (swe_nod_aps_ut(jdUt, body, FlgSwieph, NodbitMean, xnasc, xndsc, xperi, xaphe, serr) < 0)
            {
                throw new InvalidOperationException("swe_nod_aps_ut " + body + " at JD " + jdUt + ": " + serr);
            }
            return (xnasc[0], xndsc[0]);
        }

        /// <summary>
        /// Longitude of date of a fixed star of sefstars.txt, found by name (blanks and case are
        /// ignored) or by ",nomenclature". name gets the star's full "name,nomenclature".
        /// </summary>
        public static double Star(double jdUt, StringBuilder name)
        {
            if (swe_fixstar2_ut(name, jdUt, FlgSwieph, xx, serr) < 0)
            {
                throw new InvalidOperationException("swe_fixstar2_ut " + name + ": " + serr);
            }
            return xx[0];
        }

        public static double StarMagnitude(StringBuilder name)
        {
            if (swe_fixstar2_mag(name, out double mag, serr) < 0)
            {
                throw new InvalidOperationException("swe_fixstar2_mag " + name + ": " + serr);
            }
            return mag;
        }
    }
}
