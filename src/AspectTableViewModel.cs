/*
 * Builds the cell grid of an aspect table as a list of rows, each a list of cells. The first row
 * is a header: labels for the active first-chart objects, then the houses of StaticAstroData.Hb,
 * with a blank cell at each end. The same cells close the table as its last row. In between, each
 * object and then each house gets a row that starts and ends with its own label and holds one cell
 * per header column. For a dual chart or chart type 14 with aspBetween above zero, these rows come
 * from the second chart; otherwise the first chart is paired with itself.
 */
using System.Collections.Generic;
using Android.Graphics;
using System;

namespace AstrologicalChartsPro
{
    public class AspectTableViewModel
		{
			public int AspBetween
			{
				get;
				private set;
			}

			/// <summary>
			/// The constructor fills this list once and Rows hands out this same list. Both paths
			/// add the header and the closing row, so it always holds at least two rows.
			/// </summary>
			List<RowAspectTable> rows = new List<RowAspectTable>();
			public AspectTableViewModel(int aspBetween, bool full = false)
			{
				AspBetween = aspBetween;
				RowAspectTable f = new RowAspectTable();//line one (first)
				RowAspectTable l = new RowAspectTable();//line last
				f.Cells.Add(new CellAspectTable());//first cell
				foreach (var inst in SkyInstanceNameValue.ListInstance)
				{
					if (inst.Instance.IsFullUse0)
					{
						f.Cells.Add(new CellAspectTable(inst, full));
					}
				}
				Dictionary<HouseSetting, double> dict = null;
				if (StaticAstroData.Hb != null)
				{
					dict = StaticAstroData.Hb.GetHouseNameAngle;
					if (dict != null)
					{
						foreach (var item in dict)
						{
							f.Cells.Add(new CellAspectTable(item, full));
						}
					}
				}
				f.Cells.Add(new CellAspectTable());
				// The last row gets the header's cells so that both frame rows show the same
				// labels. It is appended only after every body row.
				l.Cells.AddRange(f.Cells);
				rows.Add(f);
				// When aspBetween is zero or below, this block is skipped and a dual chart falls
				// through to the single-chart table built further down.
				if (StaticAstroData.IsDualChart || StaticAstroData.ChartTypes == 14)
				{
					if (aspBetween > 0)
					{
						for (int i = 0; i < SkyInstanceNameValue2.ListInstance2.Count; i++)
						{
							// Each active second-chart object becomes a row: its label, one cell
							// against each active first-chart object, one cell per house in dict,
							// then its label again, so the row is as long as the header.
							SkyInstanceNameValue item = SkyInstanceNameValue2.ListInstance2[i];
							if (item.Instance.IsFullUse1)
							{
								var row = new RowAspectTable();
                                row.Cells.Add(new CellAspectTable(item, full, true));
								for (int j = 0; j < SkyInstanceNameValue.ListInstance.Count; j++)
								{
									SkyInstanceNameValue inst = SkyInstanceNameValue.ListInstance[j];
									if (inst.Instance.IsFullUse0)
									{
										row.Cells.Add(new CellAspectTable(item, inst, false));
									}
								}
								if (dict != null)
								{
									foreach (var di in dict)
									{
										row.Cells.Add(new CellAspectTable(item, di, false, false));
									}
								}
								row.Cells.Add(new CellAspectTable(item, full, true));
								rows.Add(row);
							}
						}
						// Houses of the second chart add rows below the object rows. If Hb2 or its
						// dictionary is null, the table has no such rows.
						if (StaticAstroData.Hb2 != null)
						{
							Dictionary<HouseSetting, double> dict2 = StaticAstroData.Hb2.GetHouseNameAngle;
							if (dict2 != null)
							{
								foreach (var item in dict2)
								{
									var row = new RowAspectTable();
                                    row.Cells.Add(new CellAspectTable(item, full, true));
									for (int j = 0; j < SkyInstanceNameValue.ListInstance.Count; j++)
									{
										SkyInstanceNameValue inst = SkyInstanceNameValue.ListInstance[j];
										if (inst.Instance.IsFullUse0)
										{
											row.Cells.Add(new CellAspectTable(inst, item, false, true));
										}
									}
									// House-to-house cells stay empty, one per house column of the header,
									// which keeps this row as long as the header.
									for (int j = 0; j < (dict == null ? 0 : dict.Count); j++)
									{
										row.Cells.Add(new CellAspectTable());
									}
									row.Cells.Add(new CellAspectTable(item, full, true));
									rows.Add(row);
								}
							}
						}
						rows.Add(l);
						// Returning here skips the single-chart rows below, so this table holds
						// only the header, the second-chart rows and the closing row.
						return;
					}
				}
				for (int i = 0; i < SkyInstanceNameValue.ListInstance.Count; i++)
				{
					SkyInstanceNameValue item = SkyInstanceNameValue.ListInstance[i];
					if (item.Instance.IsFullUse0)
					{
						var row = new RowAspectTable();
						row.Cells.Add(new CellAspectTable(item, full));
						for (int j = 0; j < SkyInstanceNameValue.ListInstance.Count; j++)
						{
							SkyInstanceNameValue inst = SkyInstanceNameValue.ListInstance[j];
							if (inst.Instance.IsFullUse0)
							{
								// An object paired with itself gets a blank cell, which leaves the
								// table's diagonal empty.
								if (item.Equals(inst))
								{
									row.Cells.Add(new CellAspectTable());
								}
								else
								{
									row.Cells.Add(new CellAspectTable(item, inst, full));
								}
							}
						}
						if (dict != null)
						{
							foreach (var di in dict)
							{
								row.Cells.Add(new CellAspectTable(item, di, full, false));
							}
						}
						row.Cells.Add(new CellAspectTable(item, full));
						rows.Add(row);
					}
				}
				if (StaticAstroData.Hb != null)
				{
					Dictionary<HouseSetting, double> hd = StaticAstroData.Hb.GetHouseNameAngle;
					if (hd != null)
					{
						foreach (var item in hd)
						{
							var row = new RowAspectTable();
							row.Cells.Add(new CellAspectTable(item, full));
							for (int j = 0; j < SkyInstanceNameValue.ListInstance.Count; j++)
							{
								SkyInstanceNameValue inst = SkyInstanceNameValue.ListInstance[j];
								if (inst.Instance.IsFullUse0)
								{
									row.Cells.Add(new CellAspectTable(inst, item, full, false));
								}
							}
							// One blank cell per house pads a house row to the header's length.
							// For example, with three objects and four houses, the row holds 1 + 3
							// + 4 + 1 = 9 cells.
							for (int j = 0; j < hd.Count; j++)
							{
								row.Cells.Add(new CellAspectTable());
							}
							row.Cells.Add(new CellAspectTable(item, full));
							rows.Add(row);
						}
					}
				}
				rows.Add(l);
			}

			public List<RowAspectTable> Rows
			{
				get
				{
					return rows;
				}
			}
		}
}
