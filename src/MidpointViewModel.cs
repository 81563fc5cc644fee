/*
 * Builds midpoints among the first chart's main objects, and between each of them and each house
 * angle. Every object, including second-chart objects in a dual chart, then attaches the midpoints
 * that concern it. The midpoints are exposed in build order and sorted by value, along with the
 * filtered lists of midpoints that have objects and objects that have midpoints.
 */
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsPro
{
    public class MidpointViewModel
		{
			List<SkyInstanceNameValue> connectedObjects = new List<SkyInstanceNameValue>();
			List<Midpoint> midpoints = new List<Midpoint>();

			public MidpointViewModel()
			{
				// Only objects ordered before Hiron in the Planet enum that also have a
				// nonzero SettingValue0 take part.
				connectedObjects.AddRange(SkyInstanceNameValue.ListInstance.Where(w => w.Instance.SettingValue0 != 0 && (int)w.Instance.PlanetEnum < (int)Planet.Hiron));
				Dictionary<HouseSetting, double> hb = StaticAstroData.Hb.GetHouseNameAngleFull;
				for (int i = 0; i < connectedObjects.Count; i++)
				{
					var item1 = connectedObjects[i];
					// j starts after i, so each unordered pair yields exactly one midpoint; for
					// example, 10 objects give 45.
					for (int j = i + 1; j < connectedObjects.Count; j++)
					{
						var item2 = connectedObjects[j];
						midpoints.Add(new Midpoint(item1.Instance, item2.Instance));
					}
				}
				for (int i = 0; i < connectedObjects.Count; i++)
				{
					var item1 = connectedObjects[i];
					foreach (var item2 in hb)
					{
						midpoints.Add(new Midpoint(item1.Instance, item2));
					}
				}

				// Second-chart objects join only after every midpoint is built, so they create
				// none, but FillMidpoints can still match them.
				if (StaticAstroData.IsDualChart)
				{
					connectedObjects.AddRange(SkyInstanceNameValue2.ListInstance2.Where(w => w.Instance.SettingValue1 != 0 && (int)w.Instance.PlanetEnum < (int)Planet.Hiron));
				}

				foreach (var item in connectedObjects)
				{
					item.FillMidpoints(midpoints);
				}
				// OrderBy is a stable sort, so midpoints with equal values keep their build order.
				MidpointsByValue = midpoints.OrderBy(o => o.Value).ToList();
				MidpointsWithInstances = MidpointsByValue.Where(m => m.Objects.Any()).ToList();
				InstancesWithModpoints = connectedObjects.Where(c => c.Midpoints.Any()).ToList();
			}

			public List<SkyInstanceNameValue> InstancesWithModpoints
			{
				get;
				private set;
			}

			/// <summary>
			/// Срединные точки, отображаемые в LVMidpoint
			/// </summary>
			/// <value>The midpoints with instances.</value>
			public List<Midpoint> MidpointsWithInstances
			{
				get;
				set;
			}

			public List<Midpoint> MidpointsByName
			{
				get
				{
					return midpoints;
				}
			}

			public List<Midpoint> MidpointsByValue
			{
				get;
				set;
			}
		}
}
