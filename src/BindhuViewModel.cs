/*
 * Builds, for each of the 12 signs, 30 cells, one per degree. Each cell lists every sky object and
 * house that an aspect from Aspect.ListAspectBindhu links to that degree. The per-sign lists are
 * kept on the instance and also stored in the static Sizes and DictList, which TableBindhuView
 * reads to draw the table. Building a new instance therefore replaces what the view shows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsPro
{
    public class BindhuViewModel
    {
        public List<BindhuCell> List1 { get { return list1; } }
        public List<BindhuCell> List2 { get { return list2; } }
        public List<BindhuCell> List3 { get { return list3; } }
        public List<BindhuCell> List4 { get { return list4; } }
        public List<BindhuCell> List5 { get { return list5; } }
        public List<BindhuCell> List6 { get { return list6; } }
        public List<BindhuCell> List7 { get { return list7; } }
        public List<BindhuCell> List8 { get { return list8; } }
        public List<BindhuCell> List9 { get { return list9; } }
        public List<BindhuCell> List10 { get { return list10; } }
        public List<BindhuCell> List11 { get { return list11; } }
        public List<BindhuCell> List12 { get { return list12; } }

        /// <summary>
        /// Filled in sign order by FillData. BindhuCell.Size and the view index it by sign
        /// position, so its order must match the order of the DictList entries.
        /// </summary>
        public static List<int> Sizes = new List<int>();
        private static Dictionary<Zodiac, List<BindhuCell>> dictList = new Dictionary<Zodiac, List<BindhuCell>>();
        public static Dictionary<Zodiac, List<BindhuCell>> DictList { get { return dictList; } }

        private List<BindhuCell> list1 = new List<BindhuCell>();
        private List<BindhuCell> list2 = new List<BindhuCell>();
        private List<BindhuCell> list3 = new List<BindhuCell>();
        private List<BindhuCell> list4 = new List<BindhuCell>();
        private List<BindhuCell> list5 = new List<BindhuCell>();
        private List<BindhuCell> list6 = new List<BindhuCell>();
        private List<BindhuCell> list7 = new List<BindhuCell>();
        private List<BindhuCell> list8 = new List<BindhuCell>();
        private List<BindhuCell> list9 = new List<BindhuCell>();
        private List<BindhuCell> list10 = new List<BindhuCell>();
        private List<BindhuCell> list11 = new List<BindhuCell>();
        private List<BindhuCell> list12 = new List<BindhuCell>();

        /// <summary>
        /// Both static collections are cleared first, since FillData appends to them and
        /// DictList.Add throws on a key it already holds.
        /// </summary>
        public BindhuViewModel()
        {
            Sizes.Clear();
            dictList.Clear();

            var skyObj = SkyInstanceNameValue.ListInstanceFullUse;
            var homes = StaticAstroData.Hb.GetHouseNameAngle;
            var asps = Aspect.ListAspectBindhu;

            // The calls go in order from 0 to 11, so each Sizes entry lands at its sign's index.
            FillData(list1, 0, skyObj, homes, asps);
            FillData(list2, 1, skyObj, homes, asps);
            FillData(list3, 2, skyObj, homes, asps);
            FillData(list4, 3, skyObj, homes, asps);
            FillData(list5, 4, skyObj, homes, asps);
            FillData(list6, 5, skyObj, homes, asps);
            FillData(list7, 6, skyObj, homes, asps);
            FillData(list8, 7, skyObj, homes, asps);
            FillData(list9, 8, skyObj, homes, asps);
            FillData(list10, 9, skyObj, homes, asps);
            FillData(list11, 10, skyObj, homes, asps);
            FillData(list12, 11, skyObj, homes, asps);
        }

        public void FillData(List<BindhuCell> list, int z, IEnumerable<SkyInstanceNameValue> skyObj, Dictionary<HouseSetting, double> homes, IEnumerable<Aspect> asps)
        {
            // Sign z covers absolute degrees z*30 to z*30+29; for z = 2 that is 60 to 89.
            int zstart = z * 30;
            for (int i = 0; i < 30; i++)
            {
                BindhuCell cell = new BindhuCell(z);
                int angle = zstart + i;

                // Aspects form the outer loop, so within a cell the lines are grouped by aspect,
                // with sky objects before houses for each aspect.
                foreach (var asp in asps)
                {
                    foreach (var inst in skyObj)
                    {
                        if (asp.IsAspectingBindhu(inst.Value, angle))
                        {
                            cell.BindhuLines.Add(new BindhuLine(asp, inst));
                        }
                    }

                    // With no house angles (homes null), only sky objects are tested.
                    if (homes != null)
                    {
                        foreach (var inst in homes)
                        {
                            if (asp.IsAspectingBindhu(inst.Value, angle))
                            {
                                cell.BindhuLines.Add(new BindhuLine(asp, inst.Key));
                            }
                        }
                    }


                }

                list.Add(cell);
            }

            // The list always holds 30 cells, so Max has input. The largest line count becomes the
            // row height, and a sign with no lines still gets height 1 so its row is drawn. For
            // example, counts of 0, 2 and 1 give a height of 2.
            int max = list.Max(b => b.BindhuLines.Count);
            if (max == 0)
            {
                max++;
            }

            Sizes.Add(max);
            DictList.Add(Zodiac.zodiacs[z], list);
        }

    }
}
