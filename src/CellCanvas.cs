using System;

namespace AstrologicalChartsPro
{
    /// <summary>
    /// One cell of the chain grid, X the column and Y the row. Sizes come from the static sizes of
    /// ChainPlanetView: the grid starts Sdvig0 from the edge, and the icon sits in the middle of
    /// its cell.
    /// </summary>
    public class CellCanvas
    {
        public CellCanvas(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; private set; }
        public int Y { get; private set; }
        public SkyInstanceCell Planeta { get; private set; }

        /// <summary>
        /// Top left corner of the icon.
        /// </summary>
        public Point2 Position
        {
            get
            {
                Point2 c = Center;
                var half = ChainPlanetView.ImageSize / 2f;
                return new Point2(c.X - half, c.Y - half);
            }
        }

        Point2 Center
        {
            get
            {
                var half = ChainPlanetView.CellSize / 2f;
                return new Point2(ChainPlanetView.Sdvig0 + X * ChainPlanetView.CellSize + half,
                    ChainPlanetView.Sdvig0 + Y * ChainPlanetView.CellSize + half);
            }
        }

        /// <summary>
        /// Puts a body in this cell. A body keeps the first cell it was given; a body that stood
        /// here before loses its cell.
        /// </summary>
        public void SetPlanet(SkyInstanceCell planet)
        {
            if (planet.Cell != null)
                return;
            if (Planeta != null)
                Planeta.Cell = null;
            Planeta = planet;
            planet.Cell = this;
        }

        /// <summary>
        /// Moves the body of another cell (or its emptiness) into this cell.
        /// </summary>
        public void SetPlanet(CellCanvas cell)
        {
            Planeta = cell.Planeta;
            cell.Planeta = null;
            if (Planeta != null)
                Planeta.Cell = this;
        }

        /// <summary>
        /// The line between the two icons: from the edge of this icon to the edge of the other,
        /// Sdvig from each centre.
        /// </summary>
        public DualPoint GetNearestPoints(CellCanvas cell)
        {
            Point2 c1 = Center, c2 = cell.Center;
            float dx = c2.X - c1.X, dy = c2.Y - c1.Y;
            float len = (float)Math.Sqrt(dx * dx + dy * dy);
            float ux = dx / len * ChainPlanetView.Sdvig, uy = dy / len * ChainPlanetView.Sdvig;
            return new DualPoint(c1.X + ux, c1.Y + uy, c2.X - ux, c2.Y - uy);
        }

        /// <summary>
        /// The two back ends of the arrowhead at the second point of line: Sdvig2 back along the
        /// line and Sdvig3 to either side.
        /// </summary>
        public DualPoint GetArrowPoints(CellCanvas cell, DualPoint line)
        {
            float dx = line.X2 - line.X1, dy = line.Y2 - line.Y1;
            float len = (float)Math.Sqrt(dx * dx + dy * dy);
            float ux = dx / len, uy = dy / len;
            float bx = line.X2 - ux * ChainPlanetView.Sdvig2, by = line.Y2 - uy * ChainPlanetView.Sdvig2;
            float nx = -uy * ChainPlanetView.Sdvig3, ny = ux * ChainPlanetView.Sdvig3;
            return new DualPoint(bx + nx, by + ny, bx - nx, by - ny);
        }
    }
}
