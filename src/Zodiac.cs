/*
 * Defines the twelve signs and their shared lookup tables. The static constructor builds them at
 * 30-degree steps starting from 0. It also builds an empty placeholder, an angle-keyed dictionary
 * and two localized strings, so it needs Application.Context when the type is first used. Each
 * sign's two planets come from SettingsDataContext when a value is stored there, otherwise from
 * the defaults in its constructor call. The IdLord and IdDesp setters save user changes under the
 * same keys. GetBitmap caches one scaled bitmap per sign. The two grouping methods pick the sky
 * objects whose position falls within the sign's angle range.
 */
using Android.App;
using Android.Graphics;
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsPro
{
    public class Zodiac
    {
        public static readonly List<Zodiac> zodiacs;
        public static readonly Dictionary<int, Zodiac> dictZod;
        private static string space;
        public static readonly Zodiac ZodiacEmpty;

        public static string Inv { get; private set; }
        public static string Vc { get; private set; }

        static Zodiac()
        {
            var zList = new List<Zodiac>();
            zList.Add(new Zodiac(Zod.Ari, 0, "♈", Planet.Mars, Planet.Venus, Resource.Drawable.ariSym, Resource.String.ariShow, Resource.String.ariShow2));
            zList.Add(new Zodiac(Zod.Tau, 30, "♉", Planet.Venus, Planet.Pluto, Resource.Drawable.tauSym, Resource.String.tauShow, Resource.String.tauShow2));
            zList.Add(new Zodiac(Zod.Gem, 60, "♊", Planet.Mercury, Planet.Jupiter, Resource.Drawable.gemSym, Resource.String.gemShow, Resource.String.gemShow2));
            zList.Add(new Zodiac(Zod.Cnc, 90, "♋", Planet.Moon, Planet.Saturn, Resource.Drawable.cncSym, Resource.String.cncShow, Resource.String.cncShow2));
            zList.Add(new Zodiac(Zod.Leo, 120, "♌", Planet.Sun, Planet.Uranus, Resource.Drawable.leoSym, Resource.String.leoShow, Resource.String.leoShow2));
            zList.Add(new Zodiac(Zod.Vir, 150, "♍", Planet.Mercury, Planet.Neptune, Resource.Drawable.virSym, Resource.String.virShow, Resource.String.virShow2));
            zList.Add(new Zodiac(Zod.Lib, 180, "♎", Planet.Venus, Planet.Mars, Resource.Drawable.libSym, Resource.String.libShow, Resource.String.libShow2));
            zList.Add(new Zodiac(Zod.Sco, 210, "♏", Planet.Pluto, Planet.Venus, Resource.Drawable.scoSym, Resource.String.scoShow, Resource.String.scoShow2));
            zList.Add(new Zodiac(Zod.Sgr, 240, "♐", Planet.Jupiter, Planet.Mercury, Resource.Drawable.sgrSym, Resource.String.sgrShow, Resource.String.sgrShow2));
            zList.Add(new Zodiac(Zod.Cap, 270, "♑", Planet.Saturn, Planet.Moon, Resource.Drawable.capSym, Resource.String.capShow, Resource.String.capShow2));
            zList.Add(new Zodiac(Zod.Aqr, 300, "♒", Planet.Uranus, Planet.Sun, Resource.Drawable.aqrSym, Resource.String.aqrShow, Resource.String.aqrShow2));
            zList.Add(new Zodiac(Zod.Psc, 330, "♓", Planet.Neptune, Planet.Mercury, Resource.Drawable.pscSym, Resource.String.pscShow, Resource.String.pscShow2));
            zodiacs = zList;
            space = " ";

            // The placeholder uses the short constructor, so it has angle -1 and no name, end
            // angle, icon or stored planets.
            ZodiacEmpty = new Zodiac(Zod.No, -1, "-");

            // Keyed by start angle, so dictZod[90] is the Cnc entry. Only the twelve signs are
            // included, not ZodiacEmpty. ToDictionary would throw on a repeated angle.
            dictZod = zodiacs.ToDictionary(z => z.Angle);

            Inv = space + Application.Context.GetString(Resource.String.inversShow) + space;
            Vc = Application.Context.GetString(Resource.String.vcShow);
        }

        /// <summary>
        /// Key prefixes; the full constructor appends the sign name, giving keys such as "LordAri"
        /// and "DespAri".
        /// </summary>
        private string lord = "Lord", desp = "Desp";
        private int idLord, idDesp;

        public Zodiac(Zod name, int angle, string symvol)
        {
            Zodiak = name;
            Angle = angle;
            Symvol = symvol;
        }

        public Zodiac(Zod name, int angle, string symvol, Planet manager, Planet desposit, int resImg, int resTxt, int resTxt2)
        {
            Zodiak = name;
            Angle = angle;
            // Each sign spans 30 degrees, for example Leo covers 120 to 150.
            AngleEnd = Angle + 30;
            Name = name.ToString();
            NameShow = Application.Context.GetString(resTxt);
            NameShow2 = Application.Context.GetString(resTxt2);
            Symvol = symvol;
            ResourceId = resImg;
            ManagerDefault = manager;

            lord += name.ToString();
            var tmLd = SettingsDataContext.Sdc[lord];
            if (tmLd == null)
                Manager = manager;
            else
                Manager = (Planet)System.Convert.ToInt32(tmLd);
            idLord = (int)Manager;

            desp += name.ToString();
            var tmDsp = SettingsDataContext.Sdc[desp];
            if (tmDsp == null)
                Desposit = desposit;
            else
                Desposit = (Planet)System.Convert.ToInt32(tmDsp);
            idDesp = (int)Desposit;
        }

        /// <summary>
        /// The setter saves the value and also replaces this sign's entry in
        /// StaticAstroData.zodLords. The value must therefore be a valid index into
        /// SkyInstance.ListLords.
        /// </summary>
        public int IdLord
        {
            set
            {
                idLord = value;
                this.Manager = (Planet)idLord;
                SettingsDataContext.SetInt(lord, idLord);
                StaticAstroData.zodLords[Zodiak] = SkyInstance.ListLords[idLord];
            }
            get => idLord;
        }
        /// <summary>
        /// Unlike IdLord, this setter only saves the value and updates Desposit; it changes no
        /// shared table.
        /// </summary>
        public int IdDesp
        {
            set
            {
                idDesp = value;
                this.Desposit = (Planet)idDesp;
                SettingsDataContext.SetInt(desp, idDesp);
            }
            get => idDesp;
        }

        public int ResourceId { get; protected set; }

        private int hw = 0;
        private Bitmap bm;

        /// <summary>
        /// A new bitmap is decoded and scaled only on the first call or when the size changes. The
        /// previous one is disposed, so callers should not keep it after asking for a different
        /// size.
        /// </summary>
        public Bitmap GetBitmap(int size)
        {
            if (bm == null || hw != size)
            {
                hw = size;
                if (bm != null)
                    bm.Dispose();

                bm = Bitmap.CreateScaledBitmap(BitmapFactory.DecodeResource(Application.Context.Resources, ResourceId), size, size, false);
            }
            return bm;
        }

        public Zod Zodiak { get; private set; }
        public int Angle { get; private set; }
        public int AngleEnd { get; private set; }
        public string Name { get; private set; }
        public string NameShow { get; private set; }
        public string NameShow2 { get; private set; }
        public string Symvol { get; private set; }
        public Planet Manager { get; private set; }
        public Planet Desposit { get; private set; }
        public Planet ManagerDefault { get; private set; }

        public GroupCrossInstances GetGroupCrossInstances(IEnumerable<SkyInstance> planets)
        {
            // Both grouping methods pass the planets whose InRange accepts this sign's [Angle,
            // AngleEnd] span. They differ only in whether the quality or the element lookup is
            // used.
            return new GroupCrossInstances(ElementQualiryViewModel.QualityZod[Zodiak], planets.Where(p => p.InRange(Angle, AngleEnd)));
        }

        public GroupElementInstances GetGroupElementInstances(IEnumerable<SkyInstance> planets)
        {
            return new GroupElementInstances(ElementQualiryViewModel.ElementZod[Zodiak], planets.Where(p => p.InRange(Angle, AngleEnd)));
        }
    }
}
