namespace AstrologicalChartsPro
{
    /// <summary>
    /// A body on the chain grid. Cell is null until a CellCanvas takes it.
    /// </summary>
    public class SkyInstanceCell
    {
        public SkyInstanceCell(SkyInstance instance)
        {
            Instance = instance;
        }

        public SkyInstance Instance { get; private set; }
        public CellCanvas Cell { get; set; }
    }
}
