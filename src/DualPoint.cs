namespace AstrologicalChartsPro
{
    /// <summary>
    /// Two points on the canvas, the ends of a line.
    /// </summary>
    public class DualPoint
    {
        public DualPoint(float x1, float y1, float x2, float y2)
        {
            X1 = x1;
            Y1 = y1;
            X2 = x2;
            Y2 = y2;
        }

        public float X1 { get; private set; }
        public float Y1 { get; private set; }
        public float X2 { get; private set; }
        public float Y2 { get; private set; }
    }
}
