/*
 * Second-chart counterpart of SkyInstanceNameValue. It keeps its own static full, geo and helio
 * lists, filled the same way by AddGreb2 and InitGeoHelio2. It overrides the position properties
 * to read and write the instance's second-chart fields. IsSecond is true, so the inherited
 * GetZodState uses Eph2.
 */
using Android.App;
using Android.Util;
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsPro
{
    public class SkyInstanceNameValue2 : SkyInstanceNameValue
    {
        static List<SkyInstanceNameValue> listInstAll2 = new List<SkyInstanceNameValue>();
        static List<SkyInstanceNameValue> listInstGeo2 = new List<SkyInstanceNameValue>();
        static List<SkyInstanceNameValue> listInstHelio2 = new List<SkyInstanceNameValue>();

        public SkyInstanceNameValue2(SkyInstance inst) : base(inst) { }

        public static void InitGeoHelio2()
        {
            listInstGeo2.AddRange(listInstAll2.Skip(1));
            listInstHelio2.AddRange(listInstAll2.Where(i => StaticAstroData.IsHelioPlanet(i.Instance)));
        }

        public static void AddGreb2(SkyInstanceNameValue2 inst)
        {
            listInstAll2.Add(inst);
            listInstGeo2.Add(inst);
        }

        public static List<SkyInstanceNameValue> ListInstanceAll2 => listInstAll2;
        public static List<SkyInstanceNameValue> ListInstance2
        {
            get
            {
                // Unlike ListInstance, ChartTypes 14 selects the helio list here, as does helio
                // mode.
                if (AstroDataContext.IsHelioCentr || StaticAstroData.ChartTypes == 14)
                    return listInstHelio2;
                return listInstGeo2;
            }
        }

        /// <summary>
        /// Filters with IsFullUse1 and SettingValue1, the second-chart settings, rather than the
        /// first-chart ones.
        /// </summary>
        public static IEnumerable<SkyInstanceNameValue> ListInstanceFullUse2 => ListInstance2.Where(s => s.Instance.IsFullUse1);
        public static IEnumerable<SkyInstanceNameValue> ListInstanceUse2 => ListInstance2.Where(s => s.Instance.SettingValue1 != UsingType.NoUse);

        /// <summary>
        /// Always the second-chart icon, with no dark-mode switch.
        /// </summary>
        public override int ResId => Instance.ResourceId2;
        public override float Value { get => Instance.Value2; set => Instance.Value2 = value; }
        public override float ValueStart { get => Instance.ValueStart2; set => Instance.ValueStart2 = value; }
        public override float ValueEnd { get => Instance.ValueEnd2; set => Instance.ValueEnd2 = value; }

        public override bool IsSecond => true;
    }
}
