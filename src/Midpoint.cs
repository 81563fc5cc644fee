/*
 * Represents a midpoint, either between two sky bodies or between a body and a house cusp given as
 * a HouseSetting and its longitude. Value comes from StaticAstroData.GetMidpoint, and ValueShow is
 * its degree-minute-sign form. Each constructor sets only one of Instance2 and HouseInstance. For
 * the other kind, ResId2 falls back to 0 and HouseName to null. Objects starts empty and is not
 * filled here.
 */
using System.Collections.Generic;

namespace AstrologicalChartsPro
{
    public class Midpoint
    {
        public double Value { get; private set; }
        public InfoResult ValueShow { get; private set; }
        List<SkyInstanceNameValue> objects = new List<SkyInstanceNameValue>();
        public List<SkyInstanceNameValue> Objects { get { return objects; } }
        public HouseSetting HouseInstance { get; set; }
        public SkyInstance Instance1 { get; set; }
        public SkyInstance Instance2 { get; set; }
        public int ResId1 { get { return Instance1.GetResourceId(); } }
        public int ResId2 { get { return Instance2?.GetResourceId()??0; } }
        public string HouseName { get { return HouseInstance?.HomeNameShort; } }

        public Midpoint(SkyInstance inst1, SkyInstance inst2)
        {
            Instance1 = inst1;
            Instance2 = inst2;
            Value = StaticAstroData.GetMidpoint(inst1.Value, inst2.Value);
            ValueShow = StaticAstroData.ToDegreeMinuteZod(Value);
        }

        /// <summary>
        /// The pair's key becomes HouseInstance, and its double is the cusp longitude paired with
        /// inst1's value.
        /// </summary>
        public Midpoint(SkyInstance inst1, KeyValuePair<HouseSetting, double> inst2)
        {
            Instance1 = inst1;
            HouseInstance = inst2.Key;
            Value = StaticAstroData.GetMidpoint(inst1.Value, inst2.Value);
            ValueShow = StaticAstroData.ToDegreeMinuteZod(Value);
        }
    }
}
