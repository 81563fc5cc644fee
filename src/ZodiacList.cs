/*
 * Holds shared tables for the planet-by-sign classes. Zodiacs starts with Zodiac.ZodiacEmpty
 * followed by Zodiac.zodiacs, so each sign sits one place later than in Zodiac.zodiacs, the same
 * +1 that IdZod and IdZodDay apply. It also holds four IdTitle entries plus an empty one.
 */
using Android.App;
using System.Collections.Generic;

namespace AstrologicalChartsPro
{
    public class ZodiacList
    {
        private static List<Zodiac> zodiacs = new List<Zodiac>();
        public static List<Zodiac> Zodiacs { get { return zodiacs; } }

        public static readonly IdTitle Ob;
        public static readonly IdTitle Iz;
        public static readonly IdTitle Ex;
        public static readonly IdTitle Fl;
        public static readonly IdTitle Empty;
        /// <summary>
        /// Uses Application.Context for the localized titles, so the application context must exist
        /// at first use.
        /// </summary>
        static ZodiacList()
        {
            Ob = new IdTitle("Obitel", Application.Context.GetString(Resource.String.Obitel), Resource.String.Obit1ObitelDestr);
            Iz = new IdTitle("Izgnanie", Application.Context.GetString(Resource.String.Izgnanie), Resource.String.Izgn1ObitelDestr);
            Ex = new IdTitle("Exaltation", Application.Context.GetString(Resource.String.Exaltation), Resource.String.ExaltObitelDestr);
            Fl = new IdTitle("Padenie", Application.Context.GetString(Resource.String.Padenie), Resource.String.PadenObitelDestr);
            Empty = new IdTitle(string.Empty, string.Empty, 0);

            zodiacs.Add(Zodiac.ZodiacEmpty);
            zodiacs.AddRange(Zodiac.zodiacs);

        }
    }
}
