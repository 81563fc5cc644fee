/*
 * Finds and lists aspect figures among the natal aspects held in StaticAstroData.ListAspectInfo.
 * OnCreate fills a ListView through FiguresListAdapter with the result of InitFigures. A checkbox
 * toggles a static flag that widens the planet range allowed for the second end of each aspect,
 * then rebuilds the list. InitFigures splits aspects by type, finds three-planet figures by
 * looking for a planet reached twice from the two ends of one aspect, and then assembles
 * four-planet figures from those results. The figures these absorb are gathered in figToRemove and
 * dropped only at the end, so every later search still sees them; the survivors are sorted by
 * type.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

using System.Timers;
using Android.Preferences;

using Java.Lang;
using Calendar = Java.Util.Calendar;

namespace AstrologicalChartsPro
{
    /// <summary>
    /// Orientation and screen-size changes are handled by the activity itself, so rotating does not
    /// recreate it and does not rerun the figure search.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class FiguresInfoActivity : ThemeTextActivity
    {
        ListView lv;
        CheckBox chb;
        List<AspectFigure> listFig;
        /// <summary>
        /// Static, so the choice survives into new instances of this activity within the same
        /// process; nothing here saves it anywhere else.
        /// </summary>
        private static bool useAllAsp;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.figureslist);
            lv = FindViewById<ListView>(Resource.Id.tableProgr);
            // The figure search runs synchronously on the UI thread each time the screen is
            // created.
            listFig = InitFigures();
            lv.Adapter = new FiguresListAdapter(this, listFig);
            chb = FindViewById<CheckBox>(Resource.Id.checkBox_UseAllAsp180);
            // Assigned before the handler is attached, so restoring the saved state does not
            // trigger a second rebuild.
            chb.Checked = useAllAsp;
            // Each toggle reruns the whole search from scratch and swaps in a new adapter rather
            // than updating the old one.
            chb.CheckedChange += (sender, e) => {
                useAllAsp = chb.Checked;
                listFig = InitFigures();
                lv.Adapter = new FiguresListAdapter(this, listFig);
            };
            
            
        }

        private List<AspectFigure> InitFigures()
        {
            // Only AspectInfoPlanetNatal entries take part; any other AspectInfo subtype in the
            // shared list is ignored.
            List<AspectInfoPlanetNatal> allAsp = StaticAstroData.ListAspectInfo
                .Where(a => a is AspectInfoPlanetNatal).Select(s => s as AspectInfoPlanetNatal).ToList();
            List<AspectFigure> listFigures = new List<AspectFigure>();
            List<AspectFigure> figToRemove = new List<AspectFigure>();
            List<AspectFigure> listTvorch = new List<AspectFigure>();
            List<AspectFigure> listBisekstil = new List<AspectFigure>();
            List<AspectInfoPlanetNatal> listSBolshShesticug;
            List<AspectInfoPlanetNatal> listSKvad;
            List<AspectInfoPlanetNatal> listS120;
            List<AspectInfoPlanetNatal> listS60;
            // The two branches differ only in the bound on Instance2, whose cast value must be
            // below 42 instead of 10; Instance1 must be below 10 in both branches.
            if (useAllAsp)
            {
                listSBolshShesticug = allAsp.Where(a => a.AspectPart.AspectWork.Type == AspectType.Asp180 &&
                (int)a.Instance1.Instance.PlanetEnum < 10 && (int)a.Instance2.Instance.PlanetEnum < 42).ToList();
                listSKvad = allAsp.Where(a => a.AspectPart.AspectWork.Type == AspectType.Asp90 &&
                (int)a.Instance1.Instance.PlanetEnum < 10 && (int)a.Instance2.Instance.PlanetEnum < 42).ToList();
                listS120 = allAsp.Where(a => a.AspectPart.AspectWork.Type == AspectType.Asp120 &&
                (int)a.Instance1.Instance.PlanetEnum < 10 && (int)a.Instance2.Instance.PlanetEnum < 42).ToList();
                listS60 = allAsp.Where(a => a.AspectPart.AspectWork.Type == AspectType.Asp60 &&
                (int)a.Instance1.Instance.PlanetEnum < 10 && (int)a.Instance2.Instance.PlanetEnum < 42).ToList();
            }
            else // default
            {
                listSBolshShesticug = allAsp.Where(a => a.AspectPart.AspectWork.Type == AspectType.Asp180 &&
                (int)a.Instance1.Instance.PlanetEnum < 10 && (int)a.Instance2.Instance.PlanetEnum < 10).ToList();
                listSKvad = allAsp.Where(a => a.AspectPart.AspectWork.Type == AspectType.Asp90 &&
                (int)a.Instance1.Instance.PlanetEnum < 10 && (int)a.Instance2.Instance.PlanetEnum < 10).ToList();
                listS120 = allAsp.Where(a => a.AspectPart.AspectWork.Type == AspectType.Asp120 &&
                (int)a.Instance1.Instance.PlanetEnum < 10 && (int)a.Instance2.Instance.PlanetEnum < 10).ToList();
                listS60 = allAsp.Where(a => a.AspectPart.AspectWork.Type == AspectType.Asp60 &&
                (int)a.Instance1.Instance.PlanetEnum < 10 && (int)a.Instance2.Instance.PlanetEnum < 10).ToList();
            }
            // Each opposition is the base for two searches: squares that form a Taukvad and
            // sextile/trine pairs that form a Tvorchisk.
            foreach (AspectInfoPlanetNatal asp in listSBolshShesticug)
            {
                //Search taukvad
                List<AspectInfoPlanetNatal> listPair = listSKvad.Where(a =>
                a.Instance1.Instance.PlanetEnum == asp.Instance1.Instance.PlanetEnum || a.Instance2.Instance.PlanetEnum == asp.Instance1.Instance.PlanetEnum
                || a.Instance1.Instance.PlanetEnum == asp.Instance2.Instance.PlanetEnum || a.Instance2.Instance.PlanetEnum == asp.Instance2.Instance.PlanetEnum)
                    .ToList();
                // listPair holds every square that shares a planet with either end of the
                // opposition; with none, no Taukvad can hang from this opposition.
                if (listPair.Any())
                {
                    List<Planet> listPl = new List<Planet>();
                    foreach (AspectInfoPlanetNatal a in listPair)
                    {
                        // Each square is asked for its far instance from each opposition end, and
                        // null results are skipped, so a planet joined to both ends appears in
                        // listPl twice.
                        SkyInstance sky = a.GetOpositeInstance(asp.Instance1.Instance.PlanetEnum);
                        if (sky != null)
                            listPl.Add(sky.PlanetEnum);
                        SkyInstance sky1 = a.GetOpositeInstance(asp.Instance2.Instance.PlanetEnum);
                        if (sky1 != null)
                            listPl.Add(sky1.PlanetEnum);
                    }
                    // Grouping by planet counts how many times each candidate apex was reached.
                    var listGroups = listPl.GroupBy(p => p).ToList();
                    foreach (var group in listGroups)
                    {
                        // Example: opposition A–B with squares A–C and B–C, where each call
                        // returns the far end of a square touching the given planet. C is added
                        // once per square, its group holds 2 entries, and one Taukvad A, C, B
                        // follows. A planet reached by a single square stays at 1 and yields
                        // nothing.
                        if (group.Count() > 1)
                        {
                            // pairAsps keeps only the squares that join this apex to an end, with
                            // the opposition appended last; the planet list is end, apex, end.
                            Planet pl1 = asp.Instance1.Instance.PlanetEnum;
                            Planet pl2 = asp.Instance2.Instance.PlanetEnum;
                            //Create figure
                            List<AspectInfoPlanetNatal> pairAsps = listPair
                            .Where(a => a.Instance1.Instance.PlanetEnum == group.Key && (a.Instance2.Instance.PlanetEnum == pl1 || a.Instance2.Instance.PlanetEnum == pl2) ||
                                        a.Instance2.Instance.PlanetEnum == group.Key &&(a.Instance1.Instance.PlanetEnum == pl1 || a.Instance1.Instance.PlanetEnum == pl2)).ToList().ToList();
                            
                            pairAsps.Add(asp);
                            // The Type string given here is matched by literal in the later cross
                            // search, so both must be spelled the same way.
                            listFigures.Add(new AspectFigure(("Taukvad"), Resource.String.FigTaukvad_descript,
                                pairAsps, new List<Planet> { pl1, group.Key, pl2 }));
                        }
                    }
                }
                //Search tvorchisk
                List<AspectInfoPlanetNatal> listCorners = listS60.Where(a => a.Instance1.Instance.PlanetEnum == asp.Instance1.Instance.PlanetEnum || a.Instance2.Instance.PlanetEnum == asp.Instance1.Instance.PlanetEnum
                || a.Instance1.Instance.PlanetEnum == asp.Instance2.Instance.PlanetEnum || a.Instance2.Instance.PlanetEnum == asp.Instance2.Instance.PlanetEnum).ToList();
                // Trines touching either end, collected for the same apex search as the sextiles
                // above.
                List<AspectInfoPlanetNatal> listBedra120 = listS120.Where(a => a.Instance1.Instance.PlanetEnum == asp.Instance1.Instance.PlanetEnum || a.Instance2.Instance.PlanetEnum == asp.Instance1.Instance.PlanetEnum
                || a.Instance1.Instance.PlanetEnum == asp.Instance2.Instance.PlanetEnum || a.Instance2.Instance.PlanetEnum == asp.Instance2.Instance.PlanetEnum).ToList();
                // A Tvorchisk needs at least one sextile and at least one trine touching the
                // opposition.
                if (listCorners.Any() && listBedra120.Any())
                {
                    List<Planet> listPlanetsTvorch = new List<Planet>();
                    foreach (AspectInfoPlanetNatal a in listCorners)
                    {
                        SkyInstance sky = a.GetOpositeInstance(asp.Instance1.Instance.PlanetEnum);
                        if (sky != null)
                            listPlanetsTvorch.Add(sky.PlanetEnum);
                        SkyInstance sky1 = a.GetOpositeInstance(asp.Instance2.Instance.PlanetEnum);
                        if (sky1 != null)
                            listPlanetsTvorch.Add(sky1.PlanetEnum);
                    }
                    foreach (AspectInfoPlanetNatal a in listBedra120)
                    {
                        SkyInstance sky = a.GetOpositeInstance(asp.Instance1.Instance.PlanetEnum);
                        if (sky != null)
                            listPlanetsTvorch.Add(sky.PlanetEnum);
                        SkyInstance sky1 = a.GetOpositeInstance(asp.Instance2.Instance.PlanetEnum);
                        if (sky1 != null)
                            listPlanetsTvorch.Add(sky1.PlanetEnum);
                    }

                    // Sextile and trine results are pooled before grouping, so the apex counts
                    // come from both aspect types together.
                    var listGroups = listPlanetsTvorch.GroupBy(p => p).ToList();
                    foreach (var group in listGroups)
                    {
                        // A count above 1 can come from one sextile and one trine, or from two
                        // aspects of the same type. In the latter case machta or bedro1 below
                        // stays null.
                        if (group.Count() > 1)
                        {
                            Planet pl1 = asp.Instance1.Instance.PlanetEnum;
                            Planet pl2 = asp.Instance2.Instance.PlanetEnum;
                            //Find plus planets
                            AspectInfoPlanetNatal machta = listCorners.FirstOrDefault(a =>
                            (a.Instance1.Instance.PlanetEnum == group.Key && (a.Instance2.Instance.PlanetEnum == pl1 || a.Instance2.Instance.PlanetEnum == pl2)) ||
                            (a.Instance2.Instance.PlanetEnum == group.Key && (a.Instance1.Instance.PlanetEnum == pl1 || a.Instance1.Instance.PlanetEnum == pl2)));
                            // bedro1 is the first trine joining the apex to either end of the
                            // opposition; machta is the matching sextile.
                            AspectInfoPlanetNatal bedro1 = listBedra120.FirstOrDefault(a => a.Instance1.Instance.PlanetEnum == group.Key && (a.Instance2.Instance.PlanetEnum == pl1 || a.Instance2.Instance.PlanetEnum == pl2) ||
                                                        a.Instance2.Instance.PlanetEnum == group.Key && (a.Instance1.Instance.PlanetEnum == pl1 || a.Instance1.Instance.PlanetEnum == pl2));
                            // The figure always starts with the opposition and adds the sextile
                            // and trine only when found. Since the apex was reached at least once,
                            // it ends up with two or three aspects.
                            List<AspectInfoPlanetNatal> listTvorchAsp = new List<AspectInfoPlanetNatal> { asp };
                            if (machta != null)
                                listTvorchAsp.Add(machta);
                            if (bedro1 != null)
                                listTvorchAsp.Add(bedro1);
                            AspectFigure figTvorch = new AspectFigure("Tvorchisk", Resource.String.FigTvorchisk_descript,
                                listTvorchAsp, new List<Planet> { pl1, group.Key, pl2 });
                            listFigures.Add(figTvorch);
                            // Also kept in listTvorch, which the trapezium search reads later.
                            listTvorch.Add(figTvorch);
                        }
                    }
                }
            }
            // Each trine is the base for a Bisekstil (two sextiles to a common apex) and a Trigon
            // (two more trines).
            foreach (AspectInfoPlanetNatal asp in listS120)
            {
                //Search bisekstil
                List<AspectInfoPlanetNatal> listSekst = listS60.Where(a =>
                a.Instance1.Instance.PlanetEnum == asp.Instance1.Instance.PlanetEnum || a.Instance2.Instance.PlanetEnum == asp.Instance1.Instance.PlanetEnum
                || a.Instance1.Instance.PlanetEnum == asp.Instance2.Instance.PlanetEnum || a.Instance2.Instance.PlanetEnum == asp.Instance2.Instance.PlanetEnum)
                    .ToList();
                // listSekst holds the sextiles that share a planet with either end of the trine.
                if (listSekst.Any())
                {
                    List<Planet> listPl = new List<Planet>();
                    foreach (AspectInfoPlanetNatal a in listSekst)
                    {
                        SkyInstance sky = a.GetOpositeInstance(asp.Instance1.Instance.PlanetEnum);
                        if (sky != null)
                            listPl.Add(sky.PlanetEnum);
                        SkyInstance sky1 = a.GetOpositeInstance(asp.Instance2.Instance.PlanetEnum);
                        if (sky1 != null)
                            listPl.Add(sky1.PlanetEnum);
                    }
                    // As with the squares, an apex joined to both ends of the trine lands in the
                    // list twice.
                    var listGroups = listPl.GroupBy(p => p).ToList();
                    foreach (var group in listGroups)
                    {
                        if (group.Count() > 1)
                        {
                            Planet pl1 = asp.Instance1.Instance.PlanetEnum;
                            Planet pl2 = asp.Instance2.Instance.PlanetEnum;
                            // The figure keeps the sextiles from the apex to either end, then the
                            // trine; the planets are end, apex, end.
                            List<AspectInfoPlanetNatal> pairAsps = listSekst
                            .Where(a => a.Instance1.Instance.PlanetEnum == group.Key && (a.Instance2.Instance.PlanetEnum == pl1 || a.Instance2.Instance.PlanetEnum == pl2) ||
                                        a.Instance2.Instance.PlanetEnum == group.Key && (a.Instance1.Instance.PlanetEnum == pl1 || a.Instance1.Instance.PlanetEnum == pl2)).ToList();
                            pairAsps.Add(asp);
                            AspectFigure figBisekstil = new AspectFigure("Bisekstil", Resource.String.FigBisekstil_descript,
                                pairAsps, new List<Planet> { pl1, group.Key, pl2 });
                            listFigures.Add(figBisekstil);
                            // listBisekstil lets the trapezium search find these figures to
                            // remove; the sail search finds them again by Type.
                            listBisekstil.Add(figBisekstil);
                        }
                    }
                }
                //Search trigon
                if (listS120.Count() >= 3)
                {
                    // Only reached when the chart has at least three trines in total, the minimum
                    // for a closed triangle.
                    List<Planet> listPlTrigon = new List<Planet>();
                    List<AspectInfoPlanetNatal> listOther120 = new List<AspectInfoPlanetNatal>();
                    // object.Equals leaves out the base trine itself, so it cannot count toward
                    // its own apex.
                    foreach (AspectInfoPlanetNatal a in listS120)
                    {
                        if (!object.Equals(a, asp))
                            listOther120.Add(a);
                    }
                    foreach (AspectInfoPlanetNatal a in listOther120)
                    {
                        SkyInstance sky = a.GetOpositeInstance(asp.Instance1.Instance.PlanetEnum);
                        if (sky != null)
                            listPlTrigon.Add(sky.PlanetEnum);
                        SkyInstance sky1 = a.GetOpositeInstance(asp.Instance2.Instance.PlanetEnum);
                        if (sky1 != null)
                            listPlTrigon.Add(sky1.PlanetEnum);
                    }
                    // Example: trines A–B, B–C and C–A with base A–B. B–C and C–A each point to C,
                    // so C's group holds 2 entries and a Trigon A, C, B is built.
                    var listGroups = listPlTrigon.GroupBy(p => p).ToList();
                    foreach (var group in listGroups)
                    {
                        if (group.Count() > 1)
                        {
                            Planet pl1 = asp.Instance1.Instance.PlanetEnum;
                            Planet pl2 = asp.Instance2.Instance.PlanetEnum;
                            List<AspectInfoPlanetNatal> pairAsps = listOther120
                            .Where(a => a.Instance1.Instance.PlanetEnum == group.Key && (a.Instance2.Instance.PlanetEnum == pl1 || a.Instance2.Instance.PlanetEnum == pl2) ||
                                        a.Instance2.Instance.PlanetEnum == group.Key && (a.Instance1.Instance.PlanetEnum == pl1 || a.Instance1.Instance.PlanetEnum == pl2)).ToList();
                            pairAsps.Add(asp);
                            AspectFigure aspFig = new AspectFigure("Trigon", Resource.String.FigTrigon_descript,
                                pairAsps, new List<Planet> { pl1, group.Key, pl2 });
                            // The same triangle is reached again from each of its other two
                            // trines; the Id check decides whether those repeats are added.
                            if (!listFigures.Any(f => f.Id == aspFig.Id))
                                listFigures.Add(aspFig);
                        }
                    }
                }
            }
            //Clear 4 fig if they containe all fig 3
            List<AspectFigure> listFig = listFigures.Where(t => string.Equals(t.Type, "Taukvad")).ToList();
            // A cross contains four Taukvads, so the pass is skipped with fewer than that.
            if (listFig.Count() >= 4)
            {
                // Oppositions and squares are collected without repeats, because Taukvads of one
                // cross share their oppositions.
                List<AspectInfoPlanetNatal> listAsp180 = new List<AspectInfoPlanetNatal>();
                List<AspectInfoPlanetNatal> listAspCorners = new List<AspectInfoPlanetNatal>();
                foreach (AspectFigure af in listFig)
                {
                    foreach (AspectInfoPlanetNatal a in af.ListAsp)
                    {
                        if (a.AspectPart.AspectWork.Type == AspectType.Asp180)
                        {
                            if (!listAsp180.Contains(a))
                                listAsp180.Add(a);
                        }
                        else
                        {
                            if (!listAspCorners.Contains(a))
                                listAspCorners.Add(a);
                        }
                    }
                }
                // A cross needs two oppositions.
                if (listAsp180.Count() >= 2)
                {
                    // indx is one past the position of a1, so each unordered pair is tried once:
                    // three oppositions give (0,1), (0,2) and (1,2).
                    int indx = 0;
                    foreach (AspectInfoPlanetNatal a1 in listAsp180)
                    {
                        indx++;
                        for (int i = indx; i < listAsp180.Count(); i++)
                        {

                            // The two oppositions must share no planet, leaving four distinct
                            // planets.
                            if (a1.Instance1.Instance.PlanetEnum != listAsp180[i].Instance1.Instance.PlanetEnum && a1.Instance1.Instance.PlanetEnum != listAsp180[i].Instance2.Instance.PlanetEnum &&
                                a1.Instance2.Instance.PlanetEnum != listAsp180[i].Instance1.Instance.PlanetEnum && a1.Instance2.Instance.PlanetEnum != listAsp180[i].Instance2.Instance.PlanetEnum)
                            {
                                //has all planet in asp180
                                Planet pl1 = a1.Instance1.Instance.PlanetEnum;
                                // The labels make a1 span pl1–pl3 and the other span pl2–pl4. The
                                // four lookups below then cover every pair across the two
                                // oppositions, which are the sides of the cross.
                                Planet pl2 = listAsp180[i].Instance1.Instance.PlanetEnum;
                                Planet pl3 = a1.Instance2.Instance.PlanetEnum;
                                Planet pl4 = listAsp180[i].Instance2.Instance.PlanetEnum;
                                // Each side may be stored in either planet order, hence both
                                // orders are tested.
                                AspectInfoPlanetNatal asp1 = listAspCorners.FirstOrDefault(a => (a.Instance1.Instance.PlanetEnum == pl1 && a.Instance2.Instance.PlanetEnum == pl2) || (a.Instance1.Instance.PlanetEnum == pl2 && a.Instance2.Instance.PlanetEnum == pl1));
                                AspectInfoPlanetNatal asp2 = listAspCorners.FirstOrDefault(a => (a.Instance1.Instance.PlanetEnum == pl2 && a.Instance2.Instance.PlanetEnum == pl3) || (a.Instance1.Instance.PlanetEnum == pl3 && a.Instance2.Instance.PlanetEnum == pl2));
                                AspectInfoPlanetNatal asp3 = listAspCorners.FirstOrDefault(a => (a.Instance1.Instance.PlanetEnum == pl3 && a.Instance2.Instance.PlanetEnum == pl4) || (a.Instance1.Instance.PlanetEnum == pl4 && a.Instance2.Instance.PlanetEnum == pl3));
                                AspectInfoPlanetNatal asp4 = listAspCorners.FirstOrDefault(a => (a.Instance1.Instance.PlanetEnum == pl4 && a.Instance2.Instance.PlanetEnum == pl1) || (a.Instance1.Instance.PlanetEnum == pl1 && a.Instance2.Instance.PlanetEnum == pl4));
                                // All four sides must exist among the Taukvad squares; three are
                                // not enough.
                                if (asp1 != null && asp2 != null && asp3 != null && asp4 != null)
                                {
                                    //remove taukvad if it contains planets and asps of the cross
                                    foreach (AspectFigure f in listFigures)
                                    {
                                        if(string.Equals(f.Type, "Taukvad")) {
                                            
                                      // A Taukvad belongs to this cross when it holds one of the
                                      // two oppositions and has a planet of the other opposition
                                      // as its apex.
                                      if(f.ListAsp.Contains(a1) && (f.Planets.Contains(pl2) || f.Planets.Contains(pl4)) ||
                                      f.ListAsp.Contains(listAsp180[i]) && (f.Planets.Contains(pl1) || f.Planets.Contains(pl3)))
                                        
                                        {
                                            figToRemove.Add(f);
                                        }
                                    }
                                    }
                                    // The cross is added only after the loop over listFigures has
                                    // ended, since adding during that enumeration would throw. Its
                                    // aspects are the four sides followed by the two oppositions.
                                    listFigures.Add(new AspectFigure("Krest", Resource.String.FigUtk_descript,
                                    new List<AspectInfoPlanetNatal> { asp1, asp2, asp3, asp4, a1, listAsp180[i] },
                                    new List<Planet> { pl1, pl2, pl3, pl4 }));
                                }
                            }
                        }
                    }
                }
            }
            //Search rectangles from tvorchisk figures
            List<AspectFigure> listFigTvorch = listFigures.Where(t => string.Equals(t.Type, "Tvorchisk")).ToList();
            // The rectangle search mirrors the cross search, using Tvorchisks instead of Taukvads.
            if (listFigTvorch.Count() >= 4)
            {
                // Aspects are split into oppositions, trines and all remaining ones, which serve
                // as candidate sextile sides.
                List<AspectInfoPlanetNatal> listAsp180 = new List<AspectInfoPlanetNatal>();
                List<AspectInfoPlanetNatal> listAsp120 = new List<AspectInfoPlanetNatal>();
                List<AspectInfoPlanetNatal> listAspSides = new List<AspectInfoPlanetNatal>();
                foreach (AspectFigure af in listFigTvorch)
                {
                    foreach (AspectInfoPlanetNatal a in af.ListAsp)
                    {
                        if (a.AspectPart.AspectWork.Type == AspectType.Asp180)
                        {
                            if (!listAsp180.Contains(a))
                                listAsp180.Add(a);
                        }
                        else if (a.AspectPart.AspectWork.Type == AspectType.Asp120)
                        {
                            if (!listAsp120.Contains(a))
                                listAsp120.Add(a);
                        }
                        else
                        {
                            if (!listAspSides.Contains(a))
                                listAspSides.Add(a);
                        }
                    }
                }
                // A rectangle needs two oppositions, which must be disjoint like those of the
                // cross.
                if (listAsp180.Count() >= 2)
                {
                    int indx = 0;
                    foreach (AspectInfoPlanetNatal a1 in listAsp180)
                    {
                        indx++;
                        for (int i = indx; i < listAsp180.Count(); i++)
                        {
                            if (a1.Instance1.Instance.PlanetEnum != listAsp180[i].Instance1.Instance.PlanetEnum && a1.Instance1.Instance.PlanetEnum != listAsp180[i].Instance2.Instance.PlanetEnum &&
                                a1.Instance2.Instance.PlanetEnum != listAsp180[i].Instance1.Instance.PlanetEnum && a1.Instance2.Instance.PlanetEnum != listAsp180[i].Instance2.Instance.PlanetEnum)
                            {
                                // Planets are labelled as in the cross search, so the lookups
                                // below test every pair across the two oppositions.
                                Planet pl1 = a1.Instance1.Instance.PlanetEnum;
                                Planet pl2 = listAsp180[i].Instance1.Instance.PlanetEnum;
                                Planet pl3 = a1.Instance2.Instance.PlanetEnum;
                                Planet pl4 = listAsp180[i].Instance2.Instance.PlanetEnum;
                                // Entries stay null where no sextile joins that pair of planets.
                                List<AspectInfoPlanetNatal> sides = new List<AspectInfoPlanetNatal>
                                {
                                    listAspSides.FirstOrDefault(a => (a.Instance1.Instance.PlanetEnum == pl1 && a.Instance2.Instance.PlanetEnum == pl2) || (a.Instance1.Instance.PlanetEnum == pl2 && a.Instance2.Instance.PlanetEnum == pl1)),
                                    listAspSides.FirstOrDefault(a => (a.Instance1.Instance.PlanetEnum == pl2 && a.Instance2.Instance.PlanetEnum == pl3) || (a.Instance1.Instance.PlanetEnum == pl3 && a.Instance2.Instance.PlanetEnum == pl2)),
                                    listAspSides.FirstOrDefault(a => (a.Instance1.Instance.PlanetEnum == pl3 && a.Instance2.Instance.PlanetEnum == pl4) || (a.Instance1.Instance.PlanetEnum == pl4 && a.Instance2.Instance.PlanetEnum == pl3)),
                                    listAspSides.FirstOrDefault(a => (a.Instance1.Instance.PlanetEnum == pl4 && a.Instance2.Instance.PlanetEnum == pl1) || (a.Instance1.Instance.PlanetEnum == pl1 && a.Instance2.Instance.PlanetEnum == pl4))
                                };
                                List<AspectInfoPlanetNatal> sides120 = new List<AspectInfoPlanetNatal>
                                {
                                    listAsp120.FirstOrDefault(a => (a.Instance1.Instance.PlanetEnum == pl1 && a.Instance2.Instance.PlanetEnum == pl2) || (a.Instance1.Instance.PlanetEnum == pl2 && a.Instance2.Instance.PlanetEnum == pl1)),
                                    listAsp120.FirstOrDefault(a => (a.Instance1.Instance.PlanetEnum == pl2 && a.Instance2.Instance.PlanetEnum == pl3) || (a.Instance1.Instance.PlanetEnum == pl3 && a.Instance2.Instance.PlanetEnum == pl2)),
                                    listAsp120.FirstOrDefault(a => (a.Instance1.Instance.PlanetEnum == pl3 && a.Instance2.Instance.PlanetEnum == pl4) || (a.Instance1.Instance.PlanetEnum == pl4 && a.Instance2.Instance.PlanetEnum == pl3)),
                                    listAsp120.FirstOrDefault(a => (a.Instance1.Instance.PlanetEnum == pl4 && a.Instance2.Instance.PlanetEnum == pl1) || (a.Instance1.Instance.PlanetEnum == pl1 && a.Instance2.Instance.PlanetEnum == pl4))
                                };
                                // side1 takes the first non-null entry and side2 the last one
                                // after it. For example, [null, X, null, Y] gives side1 = X and
                                // side2 = Y; the same applies to the trines.
                                AspectInfoPlanetNatal side1 = null, side2 = null, side120First = null, side120Second = null;
                                foreach (AspectInfoPlanetNatal s in sides)
                                {
                                    if (s != null)
                                    {
                                        if (side1 == null)
                                            side1 = s;
                                        else
                                            side2 = s;
                                    }
                                }
                                foreach (AspectInfoPlanetNatal s in sides120)
                                {
                                    if (s != null)
                                    {
                                        if (side120First == null)
                                            side120First = s;
                                        else
                                            side120Second = s;
                                    }
                                }
                                // The rectangle needs at least two sextile sides and two trine
                                // sides.
                                if (side1 != null && side2 != null && side120First != null && side120Second != null)
                                {
                                    //remove tvorchisk if it contains planets and asps of the rectangle
                                    foreach (AspectFigure f in listFigures)
                                    {
                                        if (string.Equals(f.Type, "Tvorchisk"))
                                        {
                                            // A Tvorchisk is absorbed when it holds one of the two
                                            // oppositions and has a planet of the other opposition
                                            // as its apex.
                                            if (f.ListAsp.Contains(a1) && (f.Planets.Contains(pl2) || f.Planets.Contains(pl4)) ||
                                                f.ListAsp.Contains(listAsp180[i]) && (f.Planets.Contains(pl1) || f.Planets.Contains(pl3)))
                                            {
                                                figToRemove.Add(f);
                                            }
                                        }
                                    }
                                    // Aspects are stored as sextile, trine, sextile, trine, then
                                    // the two oppositions.
                                    listFigures.Add(new AspectFigure("Priamoug", Resource.String.FigPriamoUg_descript,
                                    new List<AspectInfoPlanetNatal> { side1, side120First, side2, side120Second, a1, listAsp180[i] },
                                    new List<Planet> { pl1, pl2, pl3, pl4 }));
                                }
                            }
                        }
                    }
                }
            }
            //Search Evtukt
            List<AspectFigure> list3 = listTvorch;
            // list3 is the same list object as listTvorch, not a copy. Tvorchisks already marked
            // by the rectangle pass are still in it, so they can also take part here. index walks
            // each unordered pair once, as in the cross search.
            int index = 0;
            foreach (AspectFigure af1 in list3)
            {
                index++;
                for (int i = index; i < list3.Count(); i++)
                {
                    // Tvorchisks built from one base opposition in the first loop share the same
                    // opposition object, so object.Equals identifies pairs over one opposition.
                    AspectInfoPlanetNatal a1 = af1.ListAsp.FirstOrDefault(a => a.AspectPart.AspectWork.Type == AspectType.Asp180);
                    AspectInfoPlanetNatal a2 = list3[i].ListAsp.FirstOrDefault(a => a.AspectPart.AspectWork.Type == AspectType.Asp180);
                    if (a1 != null && a2 != null && object.Equals(a1, a2))
                    {
                        //Search fifth asp between 4 planets
                        Planet pl1 = af1.Planets.FirstOrDefault(p => p != a1.Instance1.Instance.PlanetEnum && p != a1.Instance2.Instance.PlanetEnum);
                        // Each apex is the first planet of the figure that is not on the
                        // opposition.
                        Planet pl2 = list3[i].Planets.FirstOrDefault(p => p != a1.Instance1.Instance.PlanetEnum && p != a1.Instance2.Instance.PlanetEnum);
                        //search figure
                        AspectInfoPlanetNatal asp5 = listS60.FirstOrDefault(a => (a.Instance1.Instance.PlanetEnum == pl1 && a.Instance2.Instance.PlanetEnum == pl2) ||
                        (a.Instance1.Instance.PlanetEnum == pl2 && a.Instance2.Instance.PlanetEnum == pl1));
                        // A sextile between the two apexes closes the top of the trapezium.
                        if (asp5 != null)
                        {
                            //make figure
                            AspectInfoPlanetNatal qAsp1 = af1.ListAsp.FirstOrDefault(a => a.AspectPart.AspectWork.Type == AspectType.Asp60);
                            // A two-aspect Tvorchisk lacks either its sextile or its trine, and
                            // then no trapezium is built from it.
                            AspectInfoPlanetNatal qAsp2 = list3[i].ListAsp.FirstOrDefault(a => a.AspectPart.AspectWork.Type == AspectType.Asp60);
                            AspectInfoPlanetNatal trAsp1 = af1.ListAsp.FirstOrDefault(a => a.AspectPart.AspectWork.Type == AspectType.Asp120);
                            AspectInfoPlanetNatal trAsp2 = list3[i].ListAsp.FirstOrDefault(a => a.AspectPart.AspectWork.Type == AspectType.Asp120);
                            if (qAsp1 != null && qAsp2 != null && trAsp1 != null && trAsp2 != null)
                            {
                                //remove bisekstil with all planets
                                AspectFigure f1 = listBisekstil.FirstOrDefault(f => f.Planets.Contains(pl1) && f.Planets.Contains(pl2) && f.Planets.Contains(a1.Instance1.Instance.PlanetEnum));
                                // Bisekstils over both apexes and one opposition end lie inside
                                // the trapezium, so they are absorbed along with the two
                                // Tvorchisks.
                                AspectFigure f2 = listBisekstil.FirstOrDefault(f => f.Planets.Contains(pl1) && f.Planets.Contains(pl2) && f.Planets.Contains(a1.Instance2.Instance.PlanetEnum));
                                // Planets run end, apex, apex, end around the figure.
                                listFigures.Add(new AspectFigure("Trapets", Resource.String.FigTrapets_descript,
                                    new List<AspectInfoPlanetNatal> { a1, qAsp1, asp5, qAsp2, trAsp1, trAsp2 },
                                    new List<Planet> { a1.Instance1.Instance.PlanetEnum, pl1, pl2, a1.Instance2.Instance.PlanetEnum }));
                                // Marking instead of removing keeps list3 and listFigures intact
                                // while they are still being enumerated and searched.
                                figToRemove.Add(af1);
                                figToRemove.Add(list3[i]);
                                if (f1 != null)
                                    figToRemove.Add(f1);
                                if (f2 != null)
                                    figToRemove.Add(f2);
                            }

                        }
                    }
                }
            }
            //Search parusa
            foreach (AspectFigure af1 in listFigures.Where(a => string.Equals(a.Type, "Bisekstil")).ToList())
            {
                // ToList takes a snapshot because new sails are added to listFigures inside this
                // loop.
                AspectInfoPlanetNatal asp120 = af1.ListAsp.FirstOrDefault(a => a.AspectPart.AspectWork.Type == AspectType.Asp120);
                if (asp120 != null)
                {
                    // A Trigon qualifies when it holds the very trine object of the Bisekstil;
                    // both come from listS120, so the shared trine matches.
                    foreach (AspectFigure af2 in listFigures.Where(f => string.Equals(f.Type, "Trigon") && f.ListAsp.Contains(asp120)).ToList())
                    {
                        // pl1 is the Bisekstil apex and pl2 the Trigon third planet, on opposite
                        // sides of the shared trine.
                        Planet pl1 = af1.Planets.FirstOrDefault(p => p != asp120.Instance1.Instance.PlanetEnum && p != asp120.Instance2.Instance.PlanetEnum);
                        Planet pl2 = af2.Planets.FirstOrDefault(p => p != asp120.Instance1.Instance.PlanetEnum && p != asp120.Instance2.Instance.PlanetEnum);
                        // The sail needs an opposition between those two planets; it is searched
                        // in the filtered opposition list, not among figures.
                        AspectInfoPlanetNatal machta = listSBolshShesticug.FirstOrDefault(a => (a.Instance1.Instance.PlanetEnum == pl1 && a.Instance2.Instance.PlanetEnum == pl2) ||
                        (a.Instance1.Instance.PlanetEnum == pl2 && a.Instance2.Instance.PlanetEnum == pl1));
                        if (machta != null)
                        {
                            //get Tvarchistik
                            List<AspectFigure> listTvarch = listFigures.Where(a => string.Equals(a.Type, "Tvorchisk") && a.ListAsp.Contains(machta) &&
                                (a.Planets.Contains(asp120.Instance1.Instance.PlanetEnum) || a.Planets.Contains(asp120.Instance2.Instance.PlanetEnum))).ToList();
                            //create new list
                            List<AspectInfoPlanetNatal> listAsp = new List<AspectInfoPlanetNatal>();
                            // The sail collects the Trigon's other two trines, the Bisekstil's
                            // sextiles, the shared trine once, and the opposition.
                            foreach (AspectInfoPlanetNatal asp in af2.ListAsp)
                            {
                                if (!object.Equals(asp, asp120))
                                    listAsp.Add(asp);
                            }
                            listAsp.AddRange(af1.ListAsp.Where(a => a.AspectPart.AspectWork.Type == AspectType.Asp60));
                            listAsp.Add(asp120);
                            listAsp.Add(machta);
                            listFigures.Add(new AspectFigure("Parus", Resource.String.FigParus_descript,
                                listAsp, new List<Planet> { pl1, asp120.Instance1.Instance.PlanetEnum, pl2, asp120.Instance2.Instance.PlanetEnum }));
                            // The Trigon, the Bisekstil and the Tvorchisks built on this
                            // opposition and touching a trine end are all absorbed into the sail.
                            figToRemove.Add(af2);
                            figToRemove.Add(af1);
                            figToRemove.AddRange(listTvarch);
                        }
                    }
                }
            }
            // Emptiness is checked before removals. The list cannot become empty afterwards,
            // because every path that marks figures also adds a Krest, Priamoug, Trapets or Parus,
            // and those types are never marked.
            if (listFigures.Any())
            {
                // A figure can be marked more than once by different searches; the Contains guard
                // skips repeats already removed.
                foreach (AspectFigure f in figToRemove)
                {
                    if (listFigures.Contains(f))
                        listFigures.Remove(f);
                }
                // OrderBy is stable, so same-type figures keep their discovery order and end up
                // next to each other.
                listFigures = listFigures.OrderBy(o => o.Type).ToList();
                AspectFigure aFigPrev = null;               
                // InterpVisible is set on the last figure of each type run. Example: types
                // Bisekstil, Bisekstil, Trigon set it on the second and third figure only.
                for(int i=0; i<listFigures.Count();i++)
                {
                    if (i == listFigures.Count() - 1)
                    {
                        listFigures[i].InterpVisible = true;
                    }
                    if (aFigPrev!= null && !string.Equals(aFigPrev.Type, listFigures[i].Type))
                        aFigPrev.InterpVisible = true;
                    aFigPrev = listFigures[i];
                    
                }
            }
            else
            {
                // The placeholder carries null aspect and planet lists, so code that reads ListAsp
                // or Planets from the result has to allow for that.
                listFigures.Add(new AspectFigure("NoFig", Resource.String.NoFigures_discr, null, null));
            }
            return listFigures;
        }
    }
}
