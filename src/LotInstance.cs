/*
 * Wraps a LotFormula as a SkyInstance so it can be listed and drawn like other sky objects. The
 * constructor copies the formula's tag, name, formula text, icon resources and stored usage
 * setting. Its degree comes from the ephemeris through GetGreb with the formula's Uid. Changes to
 * either usage setting are written back into the LotFormula and saved with
 * StaticAstroData.Ndc.UpdateLot. SetRadix2Settings loads the second-chart setting from one of the
 * formula's per-chart-type slots; SettingValue1 writes to the slot that matches the current
 * ChartTypes.
 */
using System.Collections.Generic;
using Android.Graphics;

namespace AstrologicalChartsPro
{
    public class LotInstance : SkyInstance
    {
        /// <summary>
        /// Static list shared by every lot; exposed through ListLotInst. Nothing in this class adds
        /// to it.
        /// </summary>
        static List<SkyInstance> lotInst = new List<SkyInstance>();

        public LotFormula LotInst { get; private set; }

        public LotInstance(LotFormula lf)
        {
            this.LotInst = lf;
            PlanetEnum = Planet.GrebAll;
            SkyInstanceNameEnum = SkyInstanceNameKey = lf.Tag;

            // The chained assignment gives both charts the same stored value, then sets one
            // matching first-chart flag. A value outside the four cases leaves every flag
            // unchanged.
            if ((this.usingType1 = this.usingType0 = (UsingType)lf.UsingType) == UsingType.NoUse)
            {
                noUse0 = true;
            }
            else if (usingType1 == UsingType.UseButNoAsp)
            {
                useButNoAsp0 = true;
            }
            else if (usingType1 == UsingType.UseAndCalcAsp)
            {
                useAndCalcAsp0 = true;
            }
            else if (usingType1 == UsingType.UseAndDrawAsp)
            {
                useAndDrawAsp0 = true;
            }

            SkyInstanceName = LotInst.Name;
            this.Formula = LotInst.Formula;

            // Each of the three dictionaries must contain lf.Icon, or the indexer throws
            // KeyNotFoundException.
            ResourceId = SkyInstance.dictIconRes[lf.Icon];
            ResourceId0 = SkyInstance.dictIconRes0[lf.Icon];
            ResourceId2 = SkyInstance.dictIconRes2[lf.Icon];

            // The degree is looked up by the formula's Uid, the same value returned by Id. State
            // and PropertyFunc use the ephemeris's OtherState and Sun.
            PropertyFuncDegree = ephMid => ephMid.GetGreb(lf.Uid);
            PropertyFuncState = eph => eph.OtherState;
            PropertyFunc = (Ephemerides eph) => eph.Sun;
        }

        /// <summary>
        /// Re-reads name, formula text and icon ids from the wrapped formula after an edit.
        /// ClearFormula runs before Formula is read again.
        /// </summary>
        public void UpdateNames()
        {
            if (LotInst != null)
            {
                LotInst.ClearFormula();

                SkyInstanceName = LotInst.Name;
                this.Formula = LotInst.Formula;

                ResourceId = SkyInstance.dictIconRes[LotInst.Icon];
                ResourceId0 = SkyInstance.dictIconRes0[LotInst.Icon];
                ResourceId2 = SkyInstance.dictIconRes2[LotInst.Icon];

                NullBitmap();
            }
        }

        public override int Id => LotInst.Uid;
        public static List<SkyInstance> ListLotInst => lotInst;
        public string Formula { get; private set; }

        /// <summary>
        /// The setter stores the value in LotInst.UsingType and saves the formula. It updates only
        /// usingType0 and usingType1, not the noUse0/useButNoAsp0 style flags.
        /// </summary>
        public override UsingType SettingValue0
        {
            get => usingType0;
            set
            {
                this.usingType0 = value;
                int t = (int)usingType0;
                LotInst.UsingType = t;

                // For chart types 0, 2 and 14 the second chart follows the first, as
                // SetRadix2Settings(2) does.
                if (StaticAstroData.SecondChartFollowsFirst)
                {
                    this.usingType1 = this.usingType0;
                }
                
                StaticAstroData.Ndc.UpdateLot(LotInst);
            }
        }

        /// <summary>
        /// The target slot depends on ChartTypes: 1 goes to UsingType1; 0 and 2–5 go to UsingType3;
        /// 6–8 go to UsingType6; 9 and above go to UsingType9. For example, ChartTypes 7 writes
        /// UsingType6.
        /// </summary>
        public override UsingType SettingValue1
        {
            get => usingType1;
            set
            {
                this.usingType1 = value;

                if (StaticAstroData.ChartTypes == 1)
                {
                    LotInst.UsingType1 = (int)this.usingType1;
                }
                else if (StaticAstroData.ChartTypes < 6)
                {
                    LotInst.UsingType3 = (int)usingType1;
                }
                else if (StaticAstroData.ChartTypes < 9)
                {
                    LotInst.UsingType6 = (int)usingType1;
                }
                else
                {
                    LotInst.UsingType9 = (int)usingType1;
                }
                
                StaticAstroData.Ndc.UpdateLot(LotInst);
            }
        }

        /// <summary>
        /// For n = 1, 3 and 4 it reads UsingType1, UsingType3 and UsingType6. Any other n except 2
        /// (for example 0 or 5) reads UsingType9, and then the four second-chart flags are
        /// recomputed. For n = 2 the second chart copies usingType0 and leaves its flags as they
        /// were.
        /// </summary>
        public override void SetRadix2Settings(int n)
        {
            if (n != 2)
            {
                if (n == 1)
                {
                    usingType1 = (UsingType)LotInst.UsingType1;
                }
                else if (n == 3)
                {
                    usingType1 = (UsingType)LotInst.UsingType3;
                }
                else if (n == 4)
                {
                    usingType1 = (UsingType)LotInst.UsingType6;
                }
                else
                {
                    usingType1 = (UsingType)LotInst.UsingType9;
                }

                noUse1 = usingType1 == UsingType.NoUse;
                useButNoAsp1 = usingType1 == UsingType.UseButNoAsp;
                useAndCalcAsp1 = usingType1 == UsingType.UseAndCalcAsp;
                useAndDrawAsp1 = usingType1 == UsingType.UseAndDrawAsp;
            }
            else
            {
                usingType1 = usingType0;
            }
        }
    }
}
