/*
 * Draws the aspect table from AspectTableViewModel on an Android canvas as a grid, painting every
 * model row as a column with its cells stacked downward. Initialize reads the AspectsBetween
 * setting, builds the model and records the grid size. OnDraw recomputes the lines and cell
 * contents from StaticAstroData.SizeAsp each time it draws. For a dual chart or chart type 14, a
 * setting of 1 draws only the cross-chart table, and a setting above 1 adds the single-chart table
 * from ViewModel0 below it.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Graphics;
using Android.Content.Res;
using System;

namespace AstrologicalChartsPro
{
    public class TableAspectsView : View
    {
			Paint paint = new Paint(PaintFlags.AntiAlias);
			Paint paintColor = new Paint(PaintFlags.AntiAlias);
			Paint paintColor2 = new Paint(PaintFlags.AntiAlias);
			/// <summary>
			/// Normally holds ViewModel.Rows. OnDraw points it at ViewModel0.Rows while drawing the
			/// second table and points it back afterwards.
			/// </summary>
			List<RowAspectTable> rows;
			float pace, margin;
			int size;
            int aspectsBetween;
            AspectTableViewModel vm0;
            AspectTableViewModel vm;

		public TableAspectsView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			Initialize();
		}

		public TableAspectsView(Context context)
			: base(context)
		{
			Initialize();
		}

		public TableAspectsView(Context context, IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
		{
			Initialize();
		}

        /// <summary>
        /// Built on first use with aspBetween 0, which makes AspectTableViewModel take its
        /// single-chart path even for a dual chart.
        /// </summary>
        public AspectTableViewModel ViewModel0
        {
            get
            {
                if (vm0 == null)
                {
                    vm0 = new AspectTableViewModel(0); 
                }
                return vm0;
            }
        }

        /// <summary>
        /// Built lazily from the stored setting, so Initialize must read aspectsBetween before the
        /// first access.
        /// </summary>
        public AspectTableViewModel ViewModel
        {
            get
            {
                if (vm == null)
                {
                    vm = new AspectTableViewModel(aspectsBetween);
                }
                return vm;
            }
        }

        void Initialize()
        {
            aspectsBetween = Convert.ToInt32(SettingsDataContext.Sdc["AspectsBetween"]);
			SetBackgroundColor(StaticAstroData.Background);
            paint.Color = Color.Black;
            paintColor2.Color = Color.Blue;
			paintColor.Color = Color.Blue;
			rows = ViewModel.Rows;
			// Because rows are drawn as columns, the header's cell count gives the height and the
			// row count gives the width. rows[0] exists because the model always adds a header
			// row.
			HeightCount = rows[0].Cells.Count;
			WidthCount = rows.Count;
			if (StaticAstroData.IsDualChart || StaticAstroData.ChartTypes == 14)
			{
                // When a second table is drawn below, the width must fit whichever of the two
                // tables has more columns.
                if (aspectsBetween > 1 && ViewModel0.Rows.Count > WidthCount)
				{
					WidthCount = ViewModel0.Rows.Count;
				}
			}
		}

		public int WidthCount
        {
            get; private set;
        }

        public int HeightCount
        {
            get; private set;
        }


        protected override void OnDraw(Canvas canvas)
		{
			base.OnDraw(canvas);
			// All sizes scale from SizeAsp. With 20, the cell pace is 28, the margin 4, the main
			// text 14 and the TextWhen text 16.
			size = StaticAstroData.SizeAsp;
            paint.TextSize = paintColor.TextSize = size * 0.7f;
            paintColor2.TextSize = size * 0.8f;
			paint.StrokeWidth = StaticAstroData.Thickness;
			pace = size * 1.4f;
			margin = size * 0.2f;

			// Every coordinate is offset by the stroke width. For example, with 10 rows, a pace of
			// 28 and a stroke of 2, the grid is 282 wide.
			float lengthWidth = rows.Count * pace + paint.StrokeWidth;
			float lengthHeight = rows[0].Cells.Count * pace + paint.StrokeWidth;

			canvas.DrawLine(paint.StrokeWidth, paint.StrokeWidth, lengthWidth, paint.StrokeWidth, paint);
			canvas.DrawLine(paint.StrokeWidth, paint.StrokeWidth, paint.StrokeWidth, lengthHeight, paint);

			for (int i = 1; i <= rows.Count; i++)
			{
				float x1 = i * pace + paint.StrokeWidth;
				canvas.DrawLine(x1, paint.StrokeWidth, x1, lengthHeight, paint);
			}

			for (int i = 1; i <= rows[0].Cells.Count; i++)
			{
				float y1 = i * pace + paint.StrokeWidth;
				canvas.DrawLine(paint.StrokeWidth, y1, lengthWidth, y1, paint);
			}

            if(StaticAstroData.IsDualChart || StaticAstroData.ChartTypes == 14)
            {
                if (aspectsBetween > 0)
                {
                    for (int i = 0; i < rows.Count; i++)
                    {
                        float x1 = i * pace;
                        for (int j = 0; j < rows[i].Cells.Count; j++)
                        {
                            float y1 = j * pace;
                            CellAspectTable cell = rows[i].Cells[j];
                            paintColor.Color = paintColor2.Color = cell.ColorText;
                            // A cell with positive IdImage draws its bitmap scaled to size by
                            // size, and the scaled copy is disposed right after drawing. Other
                            // cells draw only their symbol, and only when TextWhen is empty, so
                            // this table shows no value text.
                            if (cell.IdImage > 0)
                            {
                                if (cell.Bm != null)
                                {
                                    var bm = Bitmap.CreateScaledBitmap(cell.Bm, size, size, false);
                                    canvas.DrawBitmap(bm, x1 + margin, y1 + margin, null);
									bm.Dispose();
                                }
                            }
                            else if (string.IsNullOrEmpty(cell.TextWhen) && !string.IsNullOrEmpty(cell.TextSimvol))
                            {
                                canvas.DrawText(cell.TextSimvol, x1 + margin / 2, y1 + pace - margin, paintColor);
                            }
                        }
                    }
                }
            }


            // The triangle drawing runs for single charts, and for dual charts only when the
            // setting is 0 or above 1.
            if (!StaticAstroData.IsDualChart && StaticAstroData.ChartTypes != 14 || ((StaticAstroData.IsDualChart || StaticAstroData.ChartTypes == 14) && (aspectsBetween == 0 || aspectsBetween > 1)))
			{
                float x0 = 0;
				if (StaticAstroData.IsDualChart || StaticAstroData.ChartTypes == 14)
                {
                    if (aspectsBetween > 1)
                    {
                        // x0 is the second table's vertical offset: the first table's height plus
                        // one SizeAsp as a gap. The header row is built the same way whatever
                        // aspBetween is, so lengthHeight also fits this table's columns.
                        x0 = lengthHeight + StaticAstroData.SizeAsp;
						rows = ViewModel0.Rows;
						lengthWidth = rows.Count * pace + paint.StrokeWidth;
						canvas.DrawLine(paint.StrokeWidth, x0, lengthWidth, x0, paint);
						canvas.DrawLine(paint.StrokeWidth, x0, paint.StrokeWidth, x0 + lengthHeight, paint);

						for (int i = 1; i <= rows.Count; i++)
						{
							float x1 = i * pace + paint.StrokeWidth;
							canvas.DrawLine(x1, x0, x1, x0 + lengthHeight, paint);
						}

						for (int i = 1; i <= rows[0].Cells.Count; i++)
						{
							float y1 = i * pace + paint.StrokeWidth;
                            float y2 = x0 + y1;
							canvas.DrawLine(paint.StrokeWidth, y2, lengthWidth, y2, paint);
						}
					}
				}
				for (int i = 0; i < rows.Count; i++)
				{
					float x1 = i * pace;
					for (int j = 0; j < rows[i].Cells.Count; j++)
					{
						float y1 = x0 + j * pace;
						CellAspectTable cell = rows[i].Cells[j];
						paintColor.Color = paintColor2.Color = cell.ColorText;
                        // Cells whose column index does not exceed their row index, including the
                        // whole header column, show only an image or a symbol. The symbol is black
                        // when TextWhen is empty and in the cell colour otherwise.
                        if(i <= j)
                        {
							if (cell.IdImage > 0)
							{
								if (cell.Bm != null)
								{
									var bm = Bitmap.CreateScaledBitmap(cell.Bm, size, size, false);
									canvas.DrawBitmap(bm, x1 + margin, y1 + margin, null);
									bm.Dispose();
								}
							}
							else
							{
								if (string.IsNullOrEmpty(cell.TextWhen))
								{
                                    if (!string.IsNullOrEmpty(cell.TextSimvol))
                                    {
                                        canvas.DrawText(cell.TextSimvol, x1 + margin / 2, y1 + pace - margin, paint);
                                    }
								}
								else
								{
                                    if (!string.IsNullOrEmpty(cell.TextSimvol))
                                    {
                                        canvas.DrawText(cell.TextSimvol, x1 + margin / 2, y1 + pace - margin, paintColor);

                                    }
								}

							}
						}
                        else
                        {
                            if (string.IsNullOrEmpty(cell.TextWhen))
							{
								if (cell.IdImage > 0 && cell.Bm != null)
								{
									var bm = Bitmap.CreateScaledBitmap(cell.Bm, size, size, false);
									canvas.DrawBitmap(bm, x1 + margin, y1 + margin, null);
									bm.Dispose();
								}
								if (!string.IsNullOrEmpty(cell.TextSimvol))
								{
									canvas.DrawText(cell.TextSimvol, x1 + margin / 2, y1 + pace - margin, paint);
								}
                                if (!string.IsNullOrEmpty(cell.TextValue))
								{
									var tl = cell.TextValue.Length;
									// (3 - tl) * margin shifts short values right. With a margin
									// of 4, a one-character value starts 8 px further right than a
									// three-character one, and longer values shift left.
									canvas.DrawText(cell.TextValue, x1 + margin / 2 + (3 - tl) * margin, y1 + pace * 0.75f, paintColor);
								}
							}
                            else
                            {
                                if (!string.IsNullOrEmpty(cell.TextValue))
                                {
									var tl = cell.TextValue.Length;
                                    // A TextWhen of a single space keeps the one-line layout. Any
                                    // other TextWhen raises the value to mid-cell and writes
                                    // TextWhen beneath it in the larger paintColor2 text.
                                    if (cell.TextWhen.Equals(space))
                                    {
										canvas.DrawText(cell.TextValue, x1 + margin / 2 + (3 - tl) * margin, y1 + pace * 0.75f, paintColor);
									}
                                    else
                                    {
										canvas.DrawText(cell.TextValue, x1 + margin / 2 + (3 - tl) * margin, y1 + pace * 0.5f, paintColor);
										canvas.DrawText(cell.TextWhen, x1 + pace * 0.4f, y1 + pace, paintColor2);
									}
								}
                            }
                        }
					}
				}
				if (StaticAstroData.IsDualChart || StaticAstroData.ChartTypes == 14)
				{
                    if (aspectsBetween > 1)
					{
						// Restores rows so the next OnDraw starts again from the cross-chart
						// table.
						rows = ViewModel.Rows;
                    }
				}
			}
		}

        /// <summary>
        /// OnDraw compares TextWhen with this to choose the one-line layout.
        /// </summary>
        static string space = " ";
    }
}
