/*
 * Pairs a sequence of SkyInstance objects with the Quality or Element it was grouped under. The
 * base class holds the sequence, and each subclass adds a settable Instance tag.
 */
using System.Collections.Generic;

namespace AstrologicalChartsPro
{
    public class GroupInstances
    {
        IEnumerable<SkyInstance> planets;

        public IEnumerable<SkyInstance> Planets { get { return planets; } }

        public GroupInstances(IEnumerable<SkyInstance> pl)
        {
            // The sequence is kept as passed and is never enumerated here, so any deferred query
            // behind it runs only when Planets is enumerated.
            planets = pl;
        }
    }

    public class GroupCrossInstances : GroupInstances
    {
        public Quality Instance { get; set; }

        public GroupCrossInstances(Quality inst, IEnumerable<SkyInstance> pl)
            : base(pl)
        {
            Instance = inst;
        }
    }

    public class GroupElementInstances : GroupInstances
    {
        public Element Instance { get; set; }

        public GroupElementInstances(Element inst, IEnumerable<SkyInstance> pl)
            : base(pl)
        {
            Instance = inst;
        }
    }
}
