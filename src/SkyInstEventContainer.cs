/*
 * Groups the dated events collected for one sky object with three flags. It also records the sign
 * that held the object's Value at construction time. Zodiak is set only in the constructor, so
 * later changes to the value do not move it.
 */
using System.Collections.Generic;

namespace AstrologicalChartsPro
{
    public class SkyInstEventContainer
    {
        List<IntegresInstDate> eventList = new List<IntegresInstDate>();

        public SkyInstanceNameValue SkyInst { get; private set; }
        public Zodiac Zodiak { get; private set; }

        public SkyInstEventContainer(SkyInstanceNameValue inst)
        {
            SkyInst = inst;
            Zodiak = StaticAstroData.GetZodiac(inst.Value);
        }
        public bool IsIntegresed { get; set; }
        public bool IsRetrograded { get; set; }
        public bool IsDirected { get; set; }
        public List<IntegresInstDate> EventList => eventList;
    }
}
