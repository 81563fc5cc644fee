namespace AstrologicalChartsPro
{
    /// <summary>
    /// One link of a chain: the planet and the planet it points to in the chosen scheme (the ruler,
    /// dispositor, exalted or fallen planet of the sign it occupies).
    /// </summary>
    public class ChainPlanetItem
    {
        public ChainPlanetItem(Planet planetObj, Planet planetZod)
        {
            PlanetObj = planetObj;
            PlanetZod = planetZod;
        }

        public Planet PlanetObj { get; private set; }
        public Planet PlanetZod { get; private set; }
    }
}
