/*
 * Draws the lines of an aspect figure on a dark- or light-mode background, using each aspect's
 * stored endpoints and its paint's color with the stroke width doubled.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace AstrologicalChartsPro
{
    public class AspectFigureView : View
    {
        List<AspectInfoPlanetNatal> aspectList;

        public AspectFigureView(Context context, List<AspectInfoPlanetNatal> list)
            : base(context)
        {
            aspectList = list;
            if (StaticAstroData.IsDarkMode)
                SetBackgroundColor(Color.Black);
            else
                SetBackgroundColor(Color.White);
        }              
        public override void Draw(Canvas canvas)
        {
            base.Draw(canvas);
            // Coordinates are scaled to one eighth and shifted back by a sixth of FigureSize. With
            // FigureSize 600, d is 100, so a stored X1 of 1000 lands at 125 - 100 = 25.
            int d = StaticAstroData.FigureSize / 6;
            foreach (var item in aspectList)
            {                
                Paint p = new Paint();
                p.SetStyle(Paint.Style.Stroke);
                p.Color = item.AspectPart.AspectWork.PaintInst.Color;
                p.StrokeWidth = item.AspectPart.AspectWork.PaintInst.StrokeWidth * 2;
                canvas.DrawLine(item.X1 / 8 - d, item.Y1 / 8 - d, 
                    item.X2 / 8 - d, item.Y2 / 8 - d, p); 
            }            
        }
    }
}
