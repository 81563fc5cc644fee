/*
 * Builds one display record for an aspect figure formed by several planets: a localized title
 * naming the planets, an identifier string, per-planet description texts and the table rows for
 * its aspects. The constructor does all of this work. Afterwards only InterpVisible and
 * SelectedAspectRow change, and InterpretationText reads InterpVisible.
 */
using System.Collections.Generic;
using Android.Content;
using System.Linq;
using System;

namespace AstrologicalChartsPro
{
    public class AspectFigure
    {
        List<Planet> planets;
        List<string> planetsInfo;
        List<RowAspectInfo> listRowAspInfo;

        public AspectFigure(string name, int resName, List<AspectInfoPlanetNatal> listAsp, List<Planet> listPlanet)
        {
            planetsInfo = new List<string>();
            listRowAspInfo = new List<RowAspectInfo>();
            
            Name = Android.App.Application.Context.GetString(resName);
            Type = name;
            InterpText = StaticAstroData.Oddc.GetDesciption(name);

            ListAsp = listAsp;
            
            if (listAsp != null)
            {
                // Only the first listPlanet.Count aspects are matched to planets. Each planet
                // takes the first aspect in this sorted copy that involves it, and removing the
                // match stops one aspect from being claimed by two planets.
                var list = listAsp.Take(listPlanet.Count).OrderBy(o => (int)o.Instance1.Instance.PlanetEnum).ToList();
                
                for (int i = 0; i < listPlanet.Count; i++)
                {
                    var found = list.FirstOrDefault(a => a.Instance1.Instance.PlanetEnum == listPlanet[i] || a.Instance2.Instance.PlanetEnum == listPlanet[i]);
                    if (found != null)
                    {
                        list.Remove(found);
                        listRowAspInfo.Add(found.GetRowAspInfo(listPlanet[i]));
                    }
                }
                // Aspects from that first group that no planet claimed are shown without a
                // reference planet. Every aspect past the first group then follows in its given
                // order.
                if (list.Any())
                {
                    foreach (var item in list)
                    {
                        listRowAspInfo.Add(item.GetVisualisation(null));
                    }
                }
                foreach (var item in listAsp.Skip(listPlanet.Count))
                {
                    listRowAspInfo.Add(item.GetVisualisation(null));
                }

                planets = listPlanet;

                // With more than three planets the identifier keeps the given order. With three or
                // fewer, the names are sorted by enum value, so two planets passed in either order
                // give the same Id.
                Id = string.Empty;

                if (listPlanet.Count > 3)
                {
                    foreach (var pl in listPlanet)
                        Id += pl.ToString();
                }
                else
                {
                    foreach (var pl in planets.OrderBy(o => (int)o))
                        Id += pl.ToString();
                }
                Name += " ";
                foreach (var pl in listPlanet)
                {
                    // Description text is added only for enum values below 10, leaving out Earth.
                    // The title gets each planet's sky-instance name followed by a dash, and the
                    // last dash is trimmed afterwards.
                    if ((int)pl < 10 && pl != Planet.Earth)
                        planetsInfo.Add(StaticAstroData.Oddc.GetDesciption(pl.ToString()));

                    var inst = SkyInstance.ListSkyInst.FirstOrDefault(s => s.PlanetEnum == pl);
                    if (inst != null)
                        Name += inst.SkyInstanceName + "-";
                }
                Name = Name.TrimEnd('-');
                
                ListVisible = true;   
            }
            else
            {
                // When listAsp is null, planets and Id stay null, PlanetsInfo stays empty and the
                // title is the resource string alone.
                ListVisible = false;
            }
            InterpVisible = false;
        }

        public string Id { get; private set; }
        public string Name { get; private set; }
        public string Type { get; private set; }

        public bool InterpVisible { get; set; }
        public bool ListVisible { get; private set; }
        public string InterpText { get; private set; }
        public string InterpretationText
        { get { return InterpVisible ? InterpText : string.Empty; } }
        public List<Planet> Planets { get { return planets; } }
        public List<string> PlanetsInfo { get { return planetsInfo; } }
        public List<AspectInfoPlanetNatal> ListAsp { get; private set; }
        public List<RowAspectInfo> ListRowAspInfo { get { return listRowAspInfo; } }

        public RowAspectInfo SelectedAspectRow { get; set; }
    }
}
