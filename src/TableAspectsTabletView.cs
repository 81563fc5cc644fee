/*
 * Draws an aspect grid on an Android canvas from the row and cell lists of one or two
 * AspectTableViewModel instances. Initialize reads the AspectsBetween setting, binds the field
 * rows to the main view model and sets the grid dimensions. OnDraw derives every spacing from
 * StaticAstroData.SizeAsp and StaticAstroData.Thickness, draws the grid lines, and fills cells
 * with a scaled image, a symbol, a value and an optional second text line. Each outer row is laid
 * out as a column, and each of its cells as one line down the grid. In dual-chart mode, or when
 * ChartTypes is 14, a second table from ViewModel0 can be drawn under the first; rows is swapped
 * to it for that pass and restored afterwards.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Graphics;

namespace AstrologicalChartsPro
{
	public class TableAspectsTabletView : View
	{
        /// <summary>
        /// Compared against a cell's TextWhen. A TextWhen of exactly one space means the value is
        /// drawn alone at three quarters of the row height instead of as a two-line entry.
        /// </summary>
        private static string space = " ";
        /// <summary>
        /// Points at ViewModel.Rows, except during the second-table pass of OnDraw, which switches
        /// it to ViewModel0.Rows and switches it back at the end. Row 0 must exist, because both
        /// Initialize and OnDraw read rows[0].Cells.Count.
        /// </summary>
        private List<RowAspectTable> rows;
        /// <summary>
        /// Black paint for grid lines, and for the text that some layouts draw without the cell
        /// colour.
        /// </summary>
        private Paint paint = new Paint(PaintFlags.AntiAlias);
        /// <summary>
        /// Takes each cell's ColorText just before that cell is drawn. Its font is 0.7 of size.
        /// </summary>
        private Paint paintColor = new Paint(PaintFlags.AntiAlias);
        /// <summary>
        /// Also takes each cell's colour, but with a larger 0.8 font. It draws only the non-space
        /// TextWhen line.
        /// </summary>
        private Paint paintColor2 = new Paint(PaintFlags.AntiAlias);
        /// <summary>
        /// Column width, row height and inner padding. These are recomputed on every draw from the
        /// current size.
        /// </summary>
        private float paceX;
        private float paceY;
        private float margin;
        private int size;
        private int aspectsBetween;

        /// <summary>
        /// Built on first access with 0 as its first argument, independent of the configured
        /// setting. It is used only to widen WidthCount and to supply the second table's rows.
        /// </summary>
        private AspectTableViewModel vm0;
        public AspectTableViewModel ViewModel0
        {
            get
            {
                if (this.vm0 == null)
                    this.vm0 = new AspectTableViewModel(0, true);
                return vm0;
            }
        }
        private AspectTableViewModel vm;
        public AspectTableViewModel ViewModel
        {
            // The getter captures aspectsBetween at its first call. If it ran before Initialize
            // loads the setting, the model would be built with 0.
            get
            {
                if (this.vm == null)
                    this.vm = new AspectTableViewModel(aspectsBetween, true);
                return vm;
            }
        }

        public TableAspectsTabletView(Android.Content.Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public TableAspectsTabletView(Context context) : base(context)
        {
            Initialize();
        }

        public TableAspectsTabletView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Must run before ViewModel is first read below, because that getter builds its model
            // from this value.
            aspectsBetween = Convert.ToInt32(SettingsDataContext.Sdc["AspectsBetween"]);

            this.SetBackgroundColor(StaticAstroData.Background);
            paint.Color = Color.Black;
            paintColor2.Color = Color.Blue;
            paintColor.Color = Color.Blue;

            this.rows = ViewModel.Rows;
            // Height comes from the first row's cell count only. Width is the number of rows,
            // matching OnDraw, which lays the rows out left to right.
            HeightCount = rows[0].Cells.Count;
            WidthCount = rows.Count;

            // When the second table will be drawn (aspectsBetween above 1), width becomes the
            // larger of the two row counts so both tables fit. For example, 10 main rows and 12 in
            // ViewModel0 give 12.
            if (StaticAstroData.IsDualChart || StaticAstroData.ChartTypes == 14)
            {
                if (aspectsBetween > 1 && ViewModel0.Rows.Count > WidthCount)
                {
                    WidthCount = ViewModel0.Rows.Count;
                }
            }
        }

        public int WidthCount { get; private set; }

        public int HeightCount { get; private set; }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            // Example: size 20 gives text sizes 14 and 16, paceY 28, paceX 48 and margin 4.
            this.size = StaticAstroData.SizeAsp;
            paint.TextSize = paintColor.TextSize = this.size * 0.7f;
            paintColor2.TextSize = this.size * 0.8f;
            paint.StrokeWidth = StaticAstroData.Thickness;

            paceY = this.size * 1.4f;
            paceX = this.size * 2.4f;
            margin = this.size * 0.2f;
            // The grid spans from the stroke width to w0 and h0. With 10 rows and 12 cells at size
            // 20 and stroke 2, w0 is 482 and h0 is 338.
            var w0 = this.rows.Count * paceX + paint.StrokeWidth;
            var h0 = this.rows[0].Cells.Count * paceY + paint.StrokeWidth;
            // These draw the top and left borders. The loops then add a vertical line after each
            // column and a horizontal line after each cell line, which closes the right and bottom
            // edges.
            canvas.DrawLine(paint.StrokeWidth, paint.StrokeWidth, w0, paint.StrokeWidth, paint);
            canvas.DrawLine(paint.StrokeWidth, paint.StrokeWidth, paint.StrokeWidth, h0, paint);
            for (var i = 1; i <= this.rows.Count; i++)
            {
                var x = i * paceX + paint.StrokeWidth;
                canvas.DrawLine(x, paint.StrokeWidth, x, h0, paint);
            }
            for (var i = 1; i <= this.rows[0].Cells.Count; i++)
            {
                var y = i * paceY + paint.StrokeWidth;
                canvas.DrawLine(paint.StrokeWidth, y, w0, y, paint);
            }

            // This pass fills every cell of the main table with no diagonal split. It runs only in
            // dual or ChartTypes 14 mode, and only when aspectsBetween is positive.
            if (StaticAstroData.IsDualChart || StaticAstroData.ChartTypes == 14)
            {
                if (aspectsBetween > 0)
                {
                    for (var i = 0; i < rows.Count; i++)
                    {
                        var x = i * paceX;
                        var row = rows[i];
                        for (var j = 0; j < row.Cells.Count; j++)
                        {
                            var y = j * paceY;
                            var cell = row.Cells[j];
                            paintColor.Color = paintColor2.Color = cell.ColorText;
                            // Marks that a picture or symbol occupies the left of the cell. The
                            // value is then placed beside it on the bottom baseline, rather than
                            // alone at three quarters of the row height.
                            var isImage = false;
                            if (cell.IdImage > 0)
                            {
                                isImage = true;
                                if (cell.Bm != null)
                                {
                                    // The cell image is rescaled to size by size on every draw,
                                    // and the scaled copy is disposed right after it is drawn.
                                    var ci = Bitmap.CreateScaledBitmap(cell.Bm, size, size, false);
                                    canvas.DrawBitmap(ci, x + margin, y + margin, null);
                                    ci.Dispose();
                                }
                            }
                            else
                            {
                                // A symbol is drawn only when there is no TextWhen, because a cell
                                // with TextWhen holds two text lines instead.
                                if (string.IsNullOrEmpty(cell.TextWhen))
                                {
                                    if (!string.IsNullOrEmpty(cell.TextSimvol))
                                    {
                                        isImage = true;
                                        canvas.DrawText(cell.TextSimvol, x + margin / 2, y + paceY - margin, paintColor);
                                    }
                                }
                            }

                            if (string.IsNullOrEmpty(cell.TextWhen))
                            {
                                if (!string.IsNullOrEmpty(cell.TextValue))
                                {
                                    if (isImage)
                                    {
                                        canvas.DrawText(cell.TextValue, x + paceY - margin, y + paceY - margin, paintColor);
                                    }
                                    else
                                        canvas.DrawText(cell.TextValue, x + paceY - margin, y + paceY * 0.75f, paintColor);
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(cell.TextValue))
                                {
                                    // A single-space TextWhen draws only the value. Any other
                                    // TextWhen puts the value at mid-height and TextWhen on the
                                    // bottom edge in the larger paintColor2, starting 1.4 row
                                    // heights into the cell.
                                    if (string.Equals(cell.TextWhen, space))
                                    {
                                        canvas.DrawText(cell.TextValue, x + paceY - margin, y + paceY * 0.75f, paintColor);
                                    }
                                    else
                                    {
                                        canvas.DrawText(cell.TextValue, x + paceY - margin, y + paceY * 0.5f, paintColor);
                                        canvas.DrawText(cell.TextWhen, x + paceY * 1.4f, y + paceY, paintColor2);
                                    }

                                }
                            }
                        }
                    } //for
                }
            }

            // This pass runs for single charts, and in dual or ChartTypes 14 mode when
            // aspectsBetween is 0 or above 1. So with 1, only the full pass above is drawn; with
            // 0, only this pass is drawn, over the main table at offset 0.
            if ((!StaticAstroData.IsDualChart && StaticAstroData.ChartTypes != 14)
                || 
                ((StaticAstroData.IsDualChart || StaticAstroData.ChartTypes == 14) && (aspectsBetween == 0 || aspectsBetween > 1)))
            {
                var x0 = 0f;
                if (StaticAstroData.IsDualChart || StaticAstroData.ChartTypes == 14)
                {
                    if (aspectsBetween > 1)
                    {
                        // x0 is a vertical offset: the second table starts one SizeAsp below the
                        // first table's bottom edge h0. Its grid reuses h0 as its own height,
                        // while w0 is recomputed from ViewModel0's row count.
                        x0 = h0 + StaticAstroData.SizeAsp;
                        this.rows = ViewModel0.Rows;
                        w0 = this.rows.Count * paceX + paint.StrokeWidth;
                        canvas.DrawLine(paint.StrokeWidth, x0, w0, x0, paint);
                        canvas.DrawLine(paint.StrokeWidth, x0, paint.StrokeWidth, x0 + h0, paint);
                        for (var i = 1; i <= this.rows.Count; i++)
                        {
                            var x = i * paceX + paint.StrokeWidth;
                            canvas.DrawLine(x, x0, x, x0 + h0, paint);
                        }
                        for (var i = 1; i <= this.rows[0].Cells.Count; i++)
                        {
                            var y0 = i * paceY + paint.StrokeWidth;
                            var y = x0 + y0;
                            canvas.DrawLine(paint.StrokeWidth, y, w0, y, paint);
                        }
                    }
                }

                // i is the column (row index) and j is the line (cell index). Cells with i <= j,
                // on and below the diagonal, use mostly black text; cells above it use the
                // coloured layouts of the full pass.
                for (var i = 0; i < rows.Count; i++)
                {
                    var x = i * paceX;
                    var row = rows[i];
                    for (var j = 0; j < row.Cells.Count; j++)
                    {
                        // x0 shifts every cell down by the first table's height when the second
                        // table is being drawn.
                        var y = x0 + j * paceY;
                        var cell = row.Cells[j];
                        paintColor.Color = paintColor2.Color = cell.ColorText;
                        if (i <= j)
                        {
                            if (cell.IdImage > 0)
                            {
                                if (cell.Bm != null)
                                {
                                    var ci = Bitmap.CreateScaledBitmap(cell.Bm, size, size, false);
                                    canvas.DrawBitmap(ci, x + margin, y + margin, null);
                                    ci.Dispose();
                                }
                                // In an image cell on or below the diagonal, the value appears
                                // only when there is no TextWhen, and TextWhen itself is never
                                // drawn here.
                                if (!string.IsNullOrEmpty(cell.TextValue))
                                {
                                    if (string.IsNullOrEmpty(cell.TextWhen))
                                        canvas.DrawText(cell.TextValue, x + paceY - margin, y + paceY - margin, paint);
                                }
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(cell.TextWhen))
                                {
                                    if (!string.IsNullOrEmpty(cell.TextSimvol))
                                    {
                                        canvas.DrawText(cell.TextSimvol, x + margin / 2, y + paceY - margin, paint);
                                        if (!string.IsNullOrEmpty(cell.TextValue))
                                            canvas.DrawText(cell.TextValue, x + paceY - margin, y + paceY - margin, paint);
                                    }
                                }
                                else
                                {
                                    // With TextWhen set, a cell on or below the diagonal shows
                                    // only its symbol, in the cell colour.
                                    if (!string.IsNullOrEmpty(cell.TextSimvol))
                                        canvas.DrawText(cell.TextSimvol, x + margin / 2, y + paceY - margin, paintColor);
                                }
                            }
                        }
                        else //if(i > j)
                        {
                            if (string.IsNullOrEmpty(cell.TextWhen))
                            {
                                bool isImage = false;
                                if (cell.IdImage > 0)
                                {
                                    isImage = true;
                                    if (cell.Bm != null)
                                    {
                                        var ci = Bitmap.CreateScaledBitmap(cell.Bm, size, size, false);
                                        canvas.DrawBitmap(ci, x + margin, y + margin, null);
                                        ci.Dispose();
                                    }
                                }
                                if (!string.IsNullOrEmpty(cell.TextSimvol))
                                {
                                    isImage = true;
                                    canvas.DrawText(cell.TextSimvol, x + margin / 2, y + paceY - margin, paint);
                                }
                                if (!string.IsNullOrEmpty(cell.TextValue))
                                {
                                    // The value sits beside a picture or symbol in black, or alone
                                    // at three-quarter height in the cell colour.
                                    if (isImage)
                                        canvas.DrawText(cell.TextValue, x + paceY - margin, y + paceY - margin, paint);
                                    else
                                        canvas.DrawText(cell.TextValue, x + margin / 2, y + paceY * 0.75f, paintColor);
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(cell.TextValue))
                                {
                                    if (string.Equals(cell.TextWhen, space))
                                    {
                                        canvas.DrawText(cell.TextValue, x + margin / 2, y + paceY * 0.75f, paintColor);
                                    }
                                    else
                                    {
                                        // Same two-line layout as the full pass, but the value
                                        // starts at the left padding and TextWhen starts at 0.4
                                        // row heights.
                                        canvas.DrawText(cell.TextValue, x + margin / 2, y + paceY * 0.5f, paintColor);
                                        canvas.DrawText(cell.TextWhen, x + paceY * 0.4f, y + paceY, paintColor2);
                                    }

                                }
                            }
                        }
                    }
                }

                // Puts rows back on the main model, so the next OnDraw starts from ViewModel.Rows
                // again; Initialize assigns it only once.
                if (StaticAstroData.IsDualChart || StaticAstroData.ChartTypes == 14)
                {
                    if (aspectsBetween > 1)
                    {
                        this.rows = ViewModel.Rows;
                    }
                }
            }
        }
    }
}
