/*
 * Lays out directed planet-to-planet links (each ChainPlanetItem runs from PlanetObj to PlanetZod)
 * on a 15-row by 20-column grid of cells and draws them as planet images joined by arrows. The
 * constructor turns the tablet or screen settings into pixel sizes kept in static properties, then
 * calls Initialize, which does all placement once. Initialize splits the links into connected
 * groups and puts each group's most-linked planet at an anchor cell. It rings that planet's direct
 * neighbours around it and lets SetNextPlanets spread the rest outward level by level, then slides
 * rows left and up to close gaps. OnDraw only reads the finished placement held in dictObj and
 * itemsLine.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using App = Android.App.Application;

namespace AstrologicalChartsPro
{
    /// <summary>
    /// A custom Android view whose whole layout is computed in the constructor; drawing later
    /// depends on every planet's SkyInstanceCell having been given a cell by Initialize.
    /// </summary>
    public class ChainPlanetView : View
    {
        /// <summary>
        /// Stroke paint shared by every arrow line; its width is chosen in the constructor from the
        /// device class.
        /// </summary>
        private Paint paintLine = new Paint();
        /// <summary>
        /// Holds the caller's list itself, not a copy: Initialize removes every item from it while
        /// grouping, so the list passed in is empty once construction finishes.
        /// </summary>
        private List<ChainPlanetItem> items;
        /// <summary>
        /// Connected groups of links, filled by the grouping loop and GroupNext, then sorted
        /// largest first; each group list is consumed again during placement.
        /// </summary>
        private List<List<ChainPlanetItem>> itemGroup = new List<List<ChainPlanetItem>>();
        /// <summary>
        /// The layout grid indexed as [row][column], 15 rows of 20 cells; each cell is built with
        /// (column, row), and SetNextPlanets reads these back as X and Y.
        /// </summary>
        private List<List<CellCanvas>> cellsMap = new List<List<CellCanvas>>();

        /// <summary>
        /// These sizes are static, so each new view overwrites them for every instance; they are
        /// set before Initialize runs.
        /// </summary>
        public static int ImageSize { get; private set; }
        public static int CellSize { get; private set; }
        public static int OtstSize { get; private set; }
        public static int Sdvig0 { get; private set; }
        public static int Sdvig { get; private set; }
        public static int Sdvig2 { get; private set; }
        public static int Sdvig3 { get; private set; }
        /// <summary>
        /// Whole-number scale of the cell size in units of 48 pixels, never below 1.
        /// </summary>
        public static int Mnogetel { get; private set; }

        /// <summary>
        /// One SkyInstanceCell per distinct planet in the links; its Cell stays null until the
        /// planet is placed, and only planets with a cell are drawn.
        /// </summary>
        private Dictionary<Planet, SkyInstanceCell> dictObj = new Dictionary<Planet, SkyInstanceCell>();
        /// <summary>
        /// Full copy of the links taken before grouping empties items; OnDraw draws arrows from it
        /// and SetNextPlanets uses it to test whether two planets are linked.
        /// </summary>
        private List<ChainPlanetItem> itemsLine = new List<ChainPlanetItem>();
        /// <summary>
        /// Distinct planets in order of first appearance, used to seed each group's degree count
        /// with a zero for every planet.
        /// </summary>
        private List<SkyInstance> instances = new List<SkyInstance>();
        /// <summary>
        /// Row of the current group's anchor cell; it starts at 1 and is moved before each group is
        /// placed.
        /// </summary>
        private int top = 1;

        /// <summary>
        /// The list is consumed by Initialize, so callers should not expect to reuse it after
        /// constructing the view.
        /// </summary>
        public ChainPlanetView(Context context, List<ChainPlanetItem> list) : base(context)
        {
            items = list;
            paintLine.SetStyle(Paint.Style.Stroke);
            paintLine.Color = Color.Black;
            if (StaticAstroData.IsDarkMode)
            {
                SetBackgroundColor(Color.Gray);
            }
            else
            {
                SetBackgroundColor(StaticAstroData.Background);
            }
            // Tablets size everything from StaticAstroData.Size: for Size 20, ImageSize is 30,
            // CellSize 60 and OtstSize 15.
            if (StaticAstroData.IsTablet)
            {
                ImageSize = (int)Math.Round(1.5f * StaticAstroData.Size, 0);
                CellSize = 2 * ImageSize;
                OtstSize = ImageSize / 2;
                paintLine.StrokeWidth = StaticAstroData.Thickness;
                Sdvig0 = OtstSize;
            }
            else
            {
                // On phones the spacing is the smaller screen side divided by 36, rounded up to a
                // whole pixel, so the grid scales with the narrow dimension.
                DisplayMetrics dm = Resources.DisplayMetrics;
                var min = Math.Min(dm.WidthPixels, dm.HeightPixels);
                var ot2 = min / 36f;
                // Hand-rolled ceiling: 1000 / 36 = 27.78 gives 28, while 720 / 36 = 20 stays 20.
                if (ot2 > Math.Floor(ot2))
                {
                    OtstSize = (int)Math.Floor(ot2) + 1;
                }
                else
                {
                    OtstSize = (int)ot2;
                }
                // With OtstSize 20 the image is 40 pixels and the cell 80, so an image fills half
                // a cell's width.
                ImageSize = 2 * OtstSize;
                CellSize = 4 * OtstSize;
                Sdvig0 = OtstSize / 2;
                // Large phablet screens (smaller side above 1000 pixels) get strokes one and a
                // half times thicker.
                if (StaticAstroData.IsFablet && min > 1000)
                {
                    paintLine.StrokeWidth = 1.5f * StaticAstroData.Thickness;

                }
                else
                {
                    paintLine.StrokeWidth = StaticAstroData.Thickness;
                }
            }
            // Derived offsets, e.g. OtstSize 20 gives Sdvig 23, Sdvig2 10 and Sdvig3 7.
            Sdvig = (int)Math.Round(OtstSize * 1.15f, 0);
            Sdvig2 = (int)Math.Round((OtstSize / 2f), 0);
            Sdvig3 = (int)Math.Round(OtstSize / 3f, 0);
            // CellSize 80 gives Math.Round(1.67) = 2; anything under 48 is held at 1 so the factor
            // never drops to zero.
            if (CellSize < 48)
            {
                Mnogetel = 1;
            }
            else
            {
                Mnogetel = (int)Math.Round(CellSize / 48f);
            }
            // Placement needs the static sizes above, so it must run after they are set.
            Initialize();
        }

        /// <summary>
        /// Does all layout: registers planets, builds the grid, groups links into connected sets,
        /// places each group around an anchor cell, then compacts the grid. It mutates items,
        /// itemGroup and each group list, so it is meant to run once per view.
        /// </summary>
        private void Initialize()
        {
            // Each planet gets one SkyInstanceCell no matter how many links mention it; the
            // ContainsKey checks stop duplicates.
            foreach (var item in items)
            {
                var siZod = SkyInstance.DictInst[item.PlanetZod];
                var siObj = SkyInstance.DictInst[item.PlanetObj];
                if (!dictObj.ContainsKey(item.PlanetZod))
                {
                    dictObj.Add(item.PlanetZod, new SkyInstanceCell(siZod));
                    instances.Add(siZod);
                }
                if (!dictObj.ContainsKey(item.PlanetObj))
                {
                    dictObj.Add(item.PlanetObj, new SkyInstanceCell(siObj));
                    instances.Add(siObj);
                }
            }
            // 15 rows by 20 columns; all later placement indexes into this fixed grid.
            for (int i = 0; i < 15; i++)
            {
                List<CellCanvas> listRow = new List<CellCanvas>();
                cellsMap.Add(listRow);
                for (int j = 0; j < 20; j++)
                {
                    listRow.Add(new CellCanvas(j, i));
                }
            }
            // Copy the links before the grouping loop below removes them all from items.
            itemsLine.AddRange(items);
            // Each pass starts a new group with the first remaining link and lets GroupNext pull
            // in everything that touches it, directly or through other links. The loop ends once
            // items is empty.
            while (items.Count > 0)
            {
                var first = items.FirstOrDefault();
                if (first != null)
                {
                    itemGroup.Add(new List<ChainPlanetItem>() { first });
                    items.Remove(first);
                    GroupNext(items, first);
                }
            }
            // Largest group first, so the biggest chain takes the first anchor row;
            // OrderByDescending keeps the original order among equal sizes.
            itemGroup = itemGroup.OrderByDescending(o => o.Count).ToList();
            var indexSub = 0;
            foreach (var item in itemGroup)
            {
                // Degree count per planet within this group, seeded with zero for every known
                // planet so the increments below never miss a key.
                Dictionary<Planet, int> dict = new Dictionary<Planet, int>();
                foreach (var inst in instances)
                {
                    dict.Add(inst.PlanetEnum, 0);
                }
                foreach (var subItem in item)
                {
                    // A link counts once for each end, so a link from a planet to itself adds 2 to
                    // that planet.
                    dict[subItem.PlanetObj] = dict[subItem.PlanetObj] + 1;
                    dict[subItem.PlanetZod] = dict[subItem.PlanetZod] + 1;
                }
                // Planets in the group sorted by degree, highest first; the first entry becomes
                // the anchor planet.
                var listSubPlanets = dict.Where(p => p.Value > 0).OrderByDescending(d => d.Value).ToList();

                // True when every planet in the group has the same degree, e.g. a triangle A→B,
                // B→C, C→A where each has degree 2; it later picks where a second neighbour goes.
                bool oneLength = true;
                for (int i = 0; i < listSubPlanets.Count - 1; i++)
                {
                    if (listSubPlanets[i].Value != listSubPlanets[i + 1].Value)
                    {
                        oneLength = false;
                    }
                }
                // Traced from the initial top of 1, groups anchor on rows 2, 6, 8, 9, 10 and so
                // on.
                if (indexSub == 1) //second itemGr
                {
                    top = 6; //index Top
                }
                else if (indexSub == 2) //third
                {
                    top = 8;//index Top
                }
                else
                {
                    top++; //index Top
                }
                // A group of 3 links anchors in column 3 and one of 12 links in column 9; since a
                // group has at least one link, shift - 1 is never negative.
                int shift = item.Count > 9 ? 9 : item.Count; //index left

                // The most-linked planet of the group, placed at the anchor cell.
                var planetOne = listSubPlanets[0].Key;

                // A group whose anchor falls outside the grid is not placed at all.
                if (top < cellsMap.Count && shift < cellsMap[top].Count)
                {
                    var cellFirt = cellsMap[top][shift];
                    var cellSkyInstance = dictObj[planetOne];

                    // Placement also stops if the anchor cell is taken or the planet already has a
                    // cell.
                    if (cellFirt.Planeta == null && cellSkyInstance.Cell == null)
                    {
                        cellFirt.SetPlanet(cellSkyInstance);
                        // Every link touching the anchor planet; ToList makes a copy, so removing
                        // from item inside the loop below is allowed.
                        var itemPlanetOne = item.Where(i => i.PlanetObj == planetOne || i.PlanetZod == planetOne).ToList();
                        Dictionary<Planet, List<ChainPlanetItem>> dictPlanetChain = new Dictionary<Planet, List<ChainPlanetItem>>();
                        // Builds a map from each direct neighbour of the anchor to that
                        // neighbour's other links in the group, excluding those back to the
                        // anchor. Each anchor link is removed from the group as it is handled.
                        foreach (var itemCenter in itemPlanetOne)
                        {
                            // A link from the anchor to a neighbour; a link from the anchor to
                            // itself matches neither branch and is simply removed.
                            if (itemCenter.PlanetObj == planetOne && itemCenter.PlanetZod != planetOne)
                            {
                                if (!dictPlanetChain.ContainsKey(itemCenter.PlanetZod))
                                {
                                    dictPlanetChain.Add(itemCenter.PlanetZod, new List<ChainPlanetItem>());
                                    // The neighbour's onward links, built only once per neighbour;
                                    // links back to the anchor are excluded by the planetOne
                                    // tests.
                                    var itemSub = item.Where(i => (i.PlanetObj != planetOne && i.PlanetZod == itemCenter.PlanetZod) ||
                                        (i.PlanetZod != planetOne && i.PlanetObj == itemCenter.PlanetZod));
                                    if (itemSub.Any())
                                    {
                                        dictPlanetChain[itemCenter.PlanetZod].AddRange(itemSub);
                                    }
                                }
                            }
                            else if (itemCenter.PlanetZod == planetOne && itemCenter.PlanetObj != planetOne && !dictPlanetChain.ContainsKey(itemCenter.PlanetObj))
                            {
                                dictPlanetChain.Add(itemCenter.PlanetObj, new List<ChainPlanetItem>());
                                var itemSub = item.Where(i => (i.PlanetObj != planetOne && i.PlanetZod == itemCenter.PlanetObj) ||
                                        (i.PlanetZod != planetOne && i.PlanetObj == itemCenter.PlanetObj));
                                if (itemSub.Any())
                                {
                                    dictPlanetChain[itemCenter.PlanetObj].AddRange(itemSub);
                                }
                            }
                            // Runs for every anchor link, including one whose neighbour was
                            // already a key, so no anchor link is left in the group afterwards.
                            item.Remove(itemCenter);
                        }

                        // Neighbours ordered by how many onward links they have; the busiest goes
                        // immediately left of the anchor.
                        var dictPlMax = dictPlanetChain.OrderByDescending(o => o.Value.Count).ToList();
                        if (dictPlMax.Any())
                        {
                            // Column shift - 1 is at least 0 because shift is at least 1.
                            Planet planetSub1 = dictPlMax[0].Key;
                            CellCanvas cellSub1 = cellsMap[top][shift - 1];
                            var cellSkyInst1 = dictObj[planetSub1];
                            cellSub1.SetPlanet(cellSkyInst1);

                            // With three or more neighbours, the code decides whether the second
                            // neighbour goes above or right of the anchor by checking if the first
                            // two neighbours are joined to each other. That covers a shared link,
                            // a common far end, or a short path through the group's remaining
                            // links.
                            if (dictPlMax.Count > 2)
                            {
                                // Set to true when any link between the first two neighbours, or
                                // between the third and fourth, is found.
                                bool isSquareRowCenter = false;
                                var itemCenter = dictPlMax[0];
                                // The foreach already holds dictPlMax[0]'s list, so reassigning
                                // itemCenter inside the loop does not change what this loop walks.
                                foreach (var itemPlanet in itemCenter.Value)
                                {
                                    if (dictPlMax[1].Value.Contains(itemPlanet))
                                    {
                                        isSquareRowCenter = true;
                                    }
                                    // The far end of a link from the first neighbour, i.e. the
                                    // planet one step beyond it.
                                    var planetSpiral = itemPlanet.PlanetObj == dictPlMax[0].Key ? itemPlanet.PlanetZod : itemPlanet.PlanetObj;
                                    // From here itemCenter names the second neighbour, whose
                                    // onward links are compared with the first neighbour's.
                                    itemCenter = dictPlMax[1];
                                    foreach (var subItem in itemCenter.Value)
                                    {
                                        var planetRecurce = subItem.PlanetObj == dictPlMax[1].Key ? subItem.PlanetZod : subItem.PlanetObj;
                                        if (planetRecurce == planetSpiral)
                                        {
                                            isSquareRowCenter = true;
                                            continue;
                                        }

                                        // Looks for remaining group links that could close a path
                                        // between the two far ends; only the first link leaving
                                        // planetRecurce is tried.
                                        var itemOne = item.FirstOrDefault(i => i.PlanetObj == planetRecurce);
                                        var itemOneOtherSub = item.Where(i => i.PlanetZod == planetSpiral);
                                        if (itemOne != null && itemOneOtherSub.Any())
                                        {
                                            foreach (var itemOtherSub in itemOneOtherSub)
                                            {
                                                if (itemOne.PlanetZod == itemOtherSub.PlanetObj || itemOne.Equals(itemOtherSub))
                                                {
                                                    isSquareRowCenter = true;
                                                    continue;
                                                }
                                                var itemYworCenter = item.FirstOrDefault(i => i.PlanetObj == planetSpiral);
                                                var itemOtherZodConCenter = item.Where(i => i.PlanetZod == planetRecurce);
                                                if (itemYworCenter != null && itemOtherZodConCenter.Any())
                                                {
                                                    foreach (var itemOtherZodCon in itemOtherZodConCenter)
                                                    {
                                                        if (itemYworCenter.PlanetZod == itemOtherZodCon.PlanetObj || itemYworCenter.Equals(itemOtherZodCon))
                                                        {
                                                            isSquareRowCenter = true;
                                                            continue;
                                                        }
                                                        // Falls back to CheckChain, which searches one more
                                                        // step along the same kind of path.
                                                        if (CheckChain(itemOne, itemOtherSub, itemYworCenter, itemOtherZodCon, item))
                                                        {
                                                            isSquareRowCenter = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Same search with the roles of the two far ends
                                            // swapped, used when the first pattern found no start
                                            // link.
                                            var itemOtherZodCon = item.Where(i => i.PlanetZod == planetRecurce);
                                            var itemYworCenter = item.FirstOrDefault(i => i.PlanetObj == planetSpiral);
                                            if (itemOtherZodCon.Any() && itemYworCenter != null)
                                            {
                                                foreach (var itemOtherZod in itemOtherZodCon)
                                                {
                                                    if (itemOtherZod.PlanetObj == itemYworCenter.PlanetZod || itemOtherZod.Equals(itemYworCenter))
                                                    {
                                                        isSquareRowCenter = true;
                                                        continue;
                                                    }
                                                    var itemOtherZodCon2 = item.Where(i => i.PlanetZod == planetSpiral);
                                                    var itemOtherObj2 = item.FirstOrDefault(i => i.PlanetObj == planetRecurce);
                                                    if (itemOtherZodCon2.Any() && itemOtherObj2 != null)
                                                    {
                                                        foreach (var itemOtherZod2 in itemOtherZodCon2)
                                                        {
                                                            if (itemOtherZod2.PlanetObj == itemOtherObj2.PlanetZod || itemOtherZod2.Equals(itemOtherObj2))
                                                            {
                                                                isSquareRowCenter = true;
                                                                continue;
                                                            }
                                                            if (CheckChain(itemOtherZod, itemYworCenter, itemOtherZod2, itemOtherObj2, item))
                                                            {
                                                                isSquareRowCenter = true;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // Only when the first two neighbours look unconnected are the
                                // third and fourth tested, and only for a shared link or a common
                                // far end.
                                if (!isSquareRowCenter && dictPlMax.Count > 3)
                                {
                                    itemCenter = dictPlMax[2];
                                    foreach (var itemPl in itemCenter.Value)
                                    {
                                        if (dictPlMax[3].Value.Contains(itemPl))
                                        {
                                            isSquareRowCenter = true;
                                        }
                                        var planetSub2 = itemPl.PlanetObj == dictPlMax[2].Key ? itemPl.PlanetZod : itemPl.PlanetObj;
                                        itemCenter = dictPlMax[3];
                                        foreach (var itemSub in itemCenter.Value)
                                        {
                                            var planetMoon = itemSub.PlanetObj == dictPlMax[3].Key ? itemSub.PlanetZod : itemSub.PlanetObj;
                                            if (planetMoon == planetSub2)
                                            {
                                                isSquareRowCenter = true;
                                                continue;
                                            }
                                        }
                                    }
                                }

                                // Linked first two neighbours: the second goes above the anchor
                                // and the third to its right; otherwise those two swap places.
                                bool up = isSquareRowCenter;
                                var planet1 = dictPlMax[1].Key;
                                var cellSub3 = dictObj[planet1];
                                var planet2 = dictPlMax[2].Key;
                                var cellSub4 = dictObj[planet2];
                                CellCanvas cellSub3Near1;
                                CellCanvas cellSub4Near1;
                                // The anchor row is at least 2 here, so top - 1 stays inside the
                                // grid.
                                if (up)
                                {
                                    cellSub3Near1 = cellsMap[top - 1][shift];
                                    cellSub4Near1 = cellsMap[top][shift + 1];
                                }
                                else
                                {
                                    cellSub3Near1 = cellsMap[top][shift + 1];
                                    cellSub4Near1 = cellsMap[top - 1][shift];
                                }
                                cellSub3Near1.SetPlanet(cellSub3);
                                cellSub4Near1.SetPlanet(cellSub4);
                                // Further neighbours fill the remaining ring cells in a fixed
                                // order: below, below-right, below-left, above-right, above-left.
                                // At most eight neighbours are placed around the anchor.
                                if (dictPlMax.Count > 3)
                                {
                                    Planet planet3 = dictPlMax[3].Key;
                                    CellCanvas cellSub5 = cellsMap[top + 1][shift];
                                    SkyInstanceCell cellSkyInstan5 = dictObj[planet3];
                                    cellSub5.SetPlanet(cellSkyInstan5);
                                    if (dictPlMax.Count > 4)
                                    {
                                        Planet planet4 = dictPlMax[4].Key;
                                        CellCanvas cellSub6 = cellsMap[top + 1][shift + 1];
                                        SkyInstanceCell cellSkyInstan6 = dictObj[planet4];
                                        cellSub6.SetPlanet(cellSkyInstan6);
                                        // Below-left needs a column to the left of the anchor,
                                        // hence the shift > 0 test.
                                        if (dictPlMax.Count > 5 && shift > 0)
                                        {
                                            Planet planet5 = dictPlMax[5].Key;
                                            CellCanvas cellSub7 = cellsMap[top + 1][shift - 1];
                                            SkyInstanceCell cellSkyInstan7 = dictObj[planet5];
                                            cellSub7.SetPlanet(cellSkyInstan7);
                                            // The fifth ring slot is above-right; the two top - 1
                                            // cells depend on the anchor not being in row 0.
                                            if (dictPlMax.Count > 6 && top > 0)
                                            {
                                                Planet planet6 = dictPlMax[6].Key;
                                                CellCanvas cellSub8 = cellsMap[top - 1][shift + 1];
                                                SkyInstanceCell cellSkyInstan8 = dictObj[planet6];
                                                cellSub8.SetPlanet(cellSkyInstan8);
                                                if (dictPlMax.Count > 7)
                                                {
                                                    Planet planet7 = dictPlMax[7].Key;
                                                    CellCanvas cellSub9 = cellsMap[top - 1][shift - 1];
                                                    SkyInstanceCell cellSkyInstan9 = dictObj[planet7];
                                                    cellSub9.SetPlanet(cellSkyInstan9);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else if (dictPlMax.Count > 1)
                            {
                                // Exactly two neighbours: when all degrees are equal, as in a
                                // triangle, the second goes above the anchor so both neighbours
                                // sit next to each other diagonally. Otherwise it goes right,
                                // leaving the three planets in a straight row.
                                var planet2 = dictPlMax[1].Key;
                                CellCanvas cellSub2 = oneLength ? cellsMap[top - 1][shift] : cellsMap[top][shift + 1];
                                var cellSkyInst2 = dictObj[planet2];
                                cellSub2.SetPlanet(cellSkyInst2);
                            }
                            // Places the planets beyond the direct neighbours, moving outward from
                            // them level by level.
                            SetNextPlanets(dictPlanetChain, item);
                        }
                    }
                }
                indexSub++;
            }
            //sdvig
            if (itemGroup.Count > 0)
            {
                // Repeats while column 0 of rows 0 to 4 is empty, moving those five rows one
                // column left each time so the first group starts at the left edge.
                while (cellsMap[0][0].Planeta == null && cellsMap[1][0].Planeta == null && cellsMap[2][0].Planeta == null && 
                    cellsMap[3][0].Planeta == null && cellsMap[4][0].Planeta == null)
                {
                    // Column i takes the content of column i + 1, for columns 0 to 18.
                    for (int index = 0; index < 19; index++)
                    {
                        cellsMap[0][index].SetPlanet(cellsMap[0][index + 1]);
                        cellsMap[1][index].SetPlanet(cellsMap[1][index + 1]);
                        cellsMap[2][index].SetPlanet(cellsMap[2][index + 1]);
                        cellsMap[3][index].SetPlanet(cellsMap[3][index + 1]);
                        cellsMap[4][index].SetPlanet(cellsMap[4][index + 1]);
                    }
                }
            }
            if (itemGroup.Count > 1)
            {
                // The same left shift for rows 5 to 7, but only columns 0 to 11 are moved.
                while (cellsMap[5][0].Planeta == null && cellsMap[6][0].Planeta == null && cellsMap[7][0].Planeta == null)
                {
                    for (int index = 0; index < 12; index++)
                    {
                        cellsMap[5][index].SetPlanet(cellsMap[5][index + 1]);
                        cellsMap[6][index].SetPlanet(cellsMap[6][index + 1]);
                        cellsMap[7][index].SetPlanet(cellsMap[7][index + 1]);
                    }
                }
                // Despite its name, isEmpty becomes true when the scanned row holds at least one
                // planet.
                bool isEmpty = false;
                int indexMoove = 4;
                // Scan row 0 for any placed planet.
                for (int indLeft = 0; indLeft < 20; indLeft++) //If first row is empty
                {
                    if (cellsMap[0][indLeft].Planeta != null)
                    {
                        isEmpty = true;
                    }
                }
                // Row 0 holds no planet: rows 1 to 10 move up one row, and the gap check below
                // starts at row 3 instead of 4.
                if (!isEmpty)
                {
                    indexMoove = 3;
                    for (int indLeft = 0; indLeft < 20; indLeft++)
                    {
                        cellsMap[0][indLeft].SetPlanet(cellsMap[1][indLeft]);
                        cellsMap[1][indLeft].SetPlanet(cellsMap[2][indLeft]);
                        cellsMap[2][indLeft].SetPlanet(cellsMap[3][indLeft]);
                        cellsMap[3][indLeft].SetPlanet(cellsMap[4][indLeft]);
                        cellsMap[4][indLeft].SetPlanet(cellsMap[5][indLeft]);
                        cellsMap[5][indLeft].SetPlanet(cellsMap[6][indLeft]);
                        cellsMap[6][indLeft].SetPlanet(cellsMap[7][indLeft]);
                        cellsMap[7][indLeft].SetPlanet(cellsMap[8][indLeft]);
                        cellsMap[8][indLeft].SetPlanet(cellsMap[9][indLeft]);
                        cellsMap[9][indLeft].SetPlanet(cellsMap[10][indLeft]);
                    }
                }
                // Checks the row at indexMoove twice; each time it holds no planet, the six rows
                // below it move up one, closing up to two blank rows between groups.
                for (int index = 0; index < 2; index++)
                {
                    isEmpty = false;
                    for (int indLeft = 0; indLeft < 20; indLeft++)
                    {
                        if (cellsMap[indexMoove][indLeft].Planeta != null)
                        {
                            isEmpty = true;
                        }
                    }
                    if (!isEmpty)
                    {
                        // With indexMoove 4 this copies rows 5 to 10 into rows 4 to 9.
                        for (int indLeft = 0; indLeft < 20; indLeft++)
                        {
                            cellsMap[indexMoove][indLeft].SetPlanet(cellsMap[indexMoove + 1][indLeft]);
                            cellsMap[indexMoove + 1][indLeft].SetPlanet(cellsMap[indexMoove + 2][indLeft]);
                            cellsMap[indexMoove + 2][indLeft].SetPlanet(cellsMap[indexMoove + 3][indLeft]);
                            cellsMap[indexMoove + 3][indLeft].SetPlanet(cellsMap[indexMoove + 4][indLeft]);
                            cellsMap[indexMoove + 4][indLeft].SetPlanet(cellsMap[indexMoove + 5][indLeft]);
                            cellsMap[indexMoove + 5][indLeft].SetPlanet(cellsMap[indexMoove + 6][indLeft]);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Draws images first and arrows second, so lines are painted over the planet images.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            foreach (var pairCell in dictObj)
            {
                if (pairCell.Value.Cell != null)
                {
                    // The resource is decoded and scaled on every draw, then drawn with its
                    // top-left corner at the cell's Position.
                    Bitmap image = Bitmap.CreateScaledBitmap(BitmapFactory.DecodeResource(App.Context.Resources,
                        pairCell.Value.Instance.ResourceId), ImageSize, ImageSize, false);
                    canvas.DrawBitmap(image, pairCell.Value.Cell.Position.X, pairCell.Value.Cell.Position.Y, null);
                    image.Dispose();
                }
            }
            // Arrows come from itemsLine because the grouped lists were emptied during layout.
            foreach (var pairLine in itemsLine)
            {
                // A link from a planet to itself is not drawn, and neither is a link with an
                // unplaced end.
                if (pairLine.PlanetObj != pairLine.PlanetZod)
                {
                    var cellObj = dictObj[pairLine.PlanetObj].Cell;
                    var cellZod = dictObj[pairLine.PlanetZod].Cell;
                    if (cellObj != null && cellZod != null)
                    {
                        // GetArrowPoints gives the two outer points of the arrowhead, worked out
                        // from the main line's points.
                        DualPoint points = cellObj.GetNearestPoints(cellZod);
                        DualPoint points2 = cellObj.GetArrowPoints(cellZod, points);
                        canvas.DrawLine(points.X1, points.Y1, points.X2, points.Y2, paintLine);
                        // Both short strokes end at the main line's second point (X2, Y2), forming
                        // the arrowhead there.
                        canvas.DrawLine(points2.X1, points2.Y1, points.X2, points.Y2, paintLine);
                        canvas.DrawLine(points2.X2, points2.Y2, points.X2, points.Y2, paintLine);
                    }
                }
            }
        }
        /// <summary>
        /// Places the next ring outward: for each placed planet (the key) and each of its links, it
        /// puts the far-end planet in a free cell next to the key's cell. It collects the far ends
        /// that still have links, and calls itself with them until none are left.
        /// </summary>
        private void SetNextPlanets(Dictionary<Planet, List<ChainPlanetItem>> dictPlanetChain, List<ChainPlanetItem> listItem)
        {
            Dictionary<Planet, List<ChainPlanetItem>> dictPlanetChainNext = new Dictionary<Planet, List<ChainPlanetItem>>();
            // Each key's list holds its links that are not yet handled; handling one removes it
            // from the group list.
            foreach (var kvp in dictPlanetChain)
            {
                foreach (var itemSub in kvp.Value)
                {
                    // Removing first stops later levels from selecting this link again through
                    // listItem.
                    listItem.Remove(itemSub);
                    // The planet at the other end of the link from the key, whatever the arrow's
                    // direction.
                    var planetNext = itemSub.PlanetZod == kvp.Key ? itemSub.PlanetObj : itemSub.PlanetZod;
                    var itemSelect = listItem.Where(i => i.PlanetObj == planetNext || i.PlanetZod == planetNext);
                    // A far end is queued only once per level, with the links it still has at this
                    // moment.
                    if (itemSelect.Any() && !dictPlanetChainNext.ContainsKey(planetNext))
                    {
                        dictPlanetChainNext.Add(planetNext, itemSelect.ToList());
                    }
                    // The key planet's cell; keys never placed, or sitting in column 0, place
                    // nothing from here.
                    CellCanvas cellCanvas = dictObj[kvp.Key].Cell;

                    // Column 0 has no left neighbour, and the left cell is the first choice.
                    if (cellCanvas != null && cellCanvas.X > 0)
                    {
                        // First choice is the cell to the left of the key.
                        CellCanvas cellCanvasNext = cellsMap[cellCanvas.Y][cellCanvas.X - 1];
                        if (cellCanvasNext.Planeta == null)
                        {
                            cellCanvasNext.SetPlanet(dictObj[planetNext]);
                        }
                        else
                        {
                            // Left is taken; the search order now depends on whether that occupant
                            // is linked to the key anywhere in the full link list.
                            var planetSome = cellCanvasNext.Planeta.Instance.PlanetEnum;
                            var itemFind = itemsLine.FirstOrDefault(i => ((i.PlanetObj == kvp.Key && i.PlanetZod == planetSome) ||
                                                               (i.PlanetZod == kvp.Key && i.PlanetObj == planetSome)));
                            // Unlinked occupant: try above, then right, then below, then a
                            // diagonal. This branch runs only when the key is not in row 0;
                            // otherwise the far end is not placed here.
                            if (itemFind == null)
                            {
                                if (cellCanvas.Y > 0)
                                {
                                    cellCanvasNext = cellsMap[cellCanvas.Y - 1][cellCanvas.X];
                                    if (cellCanvasNext.Planeta == null)
                                    {
                                        cellCanvasNext.SetPlanet(dictObj[planetNext]);
                                    }
                                    else
                                    {
                                        cellCanvasNext = cellsMap[cellCanvas.Y][cellCanvas.X + 1];
                                        if (cellCanvasNext.Planeta == null)
                                        {
                                            cellCanvasNext.SetPlanet(dictObj[planetNext]);
                                        }
                                        else
                                        {
                                            cellCanvasNext = cellsMap[cellCanvas.Y + 1][cellCanvas.X];
                                            if (cellCanvasNext.Planeta == null)
                                            {
                                                cellCanvasNext.SetPlanet(dictObj[planetNext]);
                                            }
                                            else
                                            {
                                                // All four side cells are taken, so GetEmptyCell
                                                // tries the diagonals; the far end stays unplaced if
                                                // it returns null.
                                                cellCanvasNext = GetEmptyCell(cellCanvas.X, cellCanvas.Y);
                                                if (cellCanvasNext != null)
                                                {
                                                    cellCanvasNext.SetPlanet(dictObj[planetNext]);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Linked occupant: try right first, then above and below (only
                                // when the key is not in row 0), then a diagonal.
                                cellCanvasNext = cellsMap[cellCanvas.Y][cellCanvas.X + 1];
                                if (cellCanvasNext.Planeta == null)
                                {
                                    cellCanvasNext.SetPlanet(dictObj[planetNext]);
                                }
                                else
                                {
                                    if (cellCanvas.Y > 0)
                                    {
                                        cellCanvasNext = cellsMap[cellCanvas.Y - 1][cellCanvas.X];
                                        if (cellCanvasNext.Planeta == null)
                                        {
                                            cellCanvasNext.SetPlanet(dictObj[planetNext]);
                                        }
                                        else
                                        {
                                            cellCanvasNext = cellsMap[cellCanvas.Y + 1][cellCanvas.X];
                                            if (cellCanvasNext.Planeta == null)
                                            {
                                                cellCanvasNext.SetPlanet(dictObj[planetNext]);
                                            }
                                            else
                                            {
                                                cellCanvasNext = GetEmptyCell(cellCanvas.X, cellCanvas.Y);
                                                if (cellCanvasNext != null)
                                                {
                                                    cellCanvasNext.SetPlanet(dictObj[planetNext]);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Recurse outward with the far ends that still have links.
            if (dictPlanetChainNext.Count > 0)
            {
                SetNextPlanets(dictPlanetChainNext, listItem);
            }
        }

        /// <summary>
        /// Returns the first empty diagonal neighbour of (x, y), in the order below-right,
        /// below-left, above-right, above-left, or null when all four are taken. Both callers pass
        /// only x &gt; 0 and y &gt; 0, which keeps x - 1 and y - 1 inside the grid.
        /// </summary>
        private CellCanvas GetEmptyCell(int x, int y)
        {
            // Grid access is [row][column], so y comes first.
            var cellCanvasNext = cellsMap[y + 1][x + 1];
            if (cellCanvasNext.Planeta == null)
            {
                return cellCanvasNext;
            }
            cellCanvasNext = cellsMap[y + 1][x - 1];
            if (cellCanvasNext.Planeta == null)
            {
                return cellCanvasNext;
            }
            cellCanvasNext = cellsMap[y - 1][x + 1];
            if (cellCanvasNext.Planeta == null)
            {
                return cellCanvasNext;
            }
            cellCanvasNext = cellsMap[y - 1][x - 1];
            if (cellCanvasNext.Planeta == null)
            {
                return cellCanvasNext;
            }
            return null;
        }
        /// <summary>
        /// Moves every link that shares a planet with item, directly or through a chain of such
        /// links, from chains into the last group in itemGroup. This is how one connected group is
        /// built.
        /// </summary>
        private void GroupNext(List<ChainPlanetItem> chains, ChainPlanetItem item)
        {
            // A link matches if either of its planets equals either planet of item.
            var itemSub = chains.Where(i => i.PlanetObj == item.PlanetObj || i.PlanetObj == item.PlanetZod || 
                i.PlanetZod == item.PlanetObj || i.PlanetZod == item.PlanetZod).ToList();
            if (itemSub.Any())
            {
                // The group just opened by the caller's loop; all matches go into it.
                var itemGr = itemGroup.LastOrDefault();
                foreach (var sub in itemSub)
                {
                    chains.Remove(sub);
                    itemGr?.Add(sub);
                }
                // Recursing only after all direct matches are removed keeps each link from being
                // added to the group twice.
                foreach (var sub in itemSub)
                {
                    GroupNext(chains, sub);
                }
            }
        }
        /// <summary>
        /// Tests for a two-step path among the group's remaining links: from item1's far planet,
        /// and from item3's far planet, to a link arriving at item2's or item4's start planet. It
        /// returns true at the first match found.
        /// </summary>
        private bool CheckChain(ChainPlanetItem item1, ChainPlanetItem item2, ChainPlanetItem item3, ChainPlanetItem item4, List<ChainPlanetItem> listItem)
        {
            // Only the first link leaving item1's PlanetZod is tried, against every link arriving
            // at item2's PlanetObj.
            var itemOne = listItem.FirstOrDefault(i => i.PlanetObj == item1.PlanetZod);
            var itemOneOtherSub = listItem.Where(i => i.PlanetZod == item2.PlanetObj);
            if (itemOne != null && itemOneOtherSub.Any())
            {
                foreach (var itemOtherSub in itemOneOtherSub)
                {
                    if (itemOne.PlanetZod == itemOtherSub.PlanetObj || itemOne.Equals(itemOtherSub))
                    {
                        return true;
                    }
                    // If the first pair is not joined, the same test is made for item3 and item4.
                    var itemYworCenter = listItem.FirstOrDefault(i => i.PlanetObj == item3.PlanetZod);
                    var itemOtherZodConCenter = listItem.Where(i => i.PlanetZod == item4.PlanetObj);
                    if (itemYworCenter != null && itemOtherZodConCenter.Any())
                    {
                        foreach (var itemOtherZodCon in itemOtherZodConCenter)
                        {
                            if (itemYworCenter.PlanetZod == itemOtherZodCon.PlanetObj || itemYworCenter.Equals(itemOtherZodCon))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            // No joining link was found for either pair.
            return false;
        }
    }
}
