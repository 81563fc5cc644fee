/*
 * Describes one aspect between a fixed star and either a sky object or a named chart point, for
 * display and lookup. The planet constructor also stores the planet's icon id, while the string
 * constructor stores the point's name and leaves PlanetImage at 0. The symbol, tag and colour are
 * read from the held aspect. GetIdsList turns the star and its partner into a single id and title
 * entry.
 */
using Android.Graphics;
using System;
using System.Collections.Generic;

namespace AstrologicalChartsPro
{
    public class StarAspectInfo : IGetIdsList
    {
        StarsNames starName;
        AspectingParts aspectingParts;
        SkyInstanceNameValue planeta;

        public StarAspectInfo(AspectingParts aspPart, StarsNames star, SkyInstanceNameValue planet)
        {
            aspectingParts = aspPart;
            starName = star;
            planeta = planet;
            PlanetImage = planet.Instance.GetResourceId();
        }
        public StarAspectInfo(AspectingParts aspPart, StarsNames star, string obj)
        {
            aspectingParts = aspPart;
            starName = star;
            ObjectName= obj;
        }

        public int PlanetImage { get; private set; }
        public string ObjectName { get; private set; }
        public string StarName { get { return starName.NameShow; } }
        public int AspectSymvol { get { return aspectingParts.AspectWork.ResourceId; } }
        public string AspectTag { get { return aspectingParts.AspectWork.Symvol; } }
        public Aspect AspectInst { get { return aspectingParts.AspectWork; } }
        public Color ColorBrush { get { return aspectingParts.AspectWork.PaintInst.Color; } }

        string aspectOrbis;
        public string AspectOrbis
        {
            get
            {
                if (string.IsNullOrEmpty(aspectOrbis))
                {
                    // Orb is the distance from exact, |DeltaValue − Angle|. For example, a
                    // DeltaValue of 92.5 on a 90° aspect gives 2.5, which is then formatted. The
                    // text is built on first read and cached.
                    aspectOrbis = StaticAstroData.ToDegreeMinute(Math.Abs(aspectingParts.DeltaValue - aspectingParts.AspectWork.Angle));
                    if (aspectingParts.AspTime == AspectTime.Unknown)
                    {
                        aspectOrbis = "  " + aspectOrbis;
                    }
                    else
                    {
                        // The AspTime enum value is cast to a character and placed in front of the
                        // orb; Unknown gets two spaces instead.
                        aspectOrbis = ((char)aspectingParts.AspTime).ToString() + aspectOrbis;
                    }
                }

                return aspectOrbis;
            }
        }

        public List<IdTitle> GetIdsList()
        {
            // Id is IdStar, a dot, then the object name or the planet's enum name. The text starts
            // with the NameFull of Aspect.ListAspect[0], whatever aspect this object holds.
            string id = starName.IdStar + ".";
            string text = Aspect.ListAspect[0].NameFull + " " + starName.Name + " - ";
            if (planeta == null)
            {
                id += ObjectName;
                text += ObjectName;
            }
            else
            {
                id += planeta.Instance.SkyInstanceNameEnum;
                text += planeta.Instance.SkyInstanceName;
            }
            List<IdTitle> list = new List<IdTitle>();
            list.Add(new IdTitle(id, text, -1));
            return list;
        }
    }
}
