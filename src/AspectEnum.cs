namespace AstrologicalChartsPro
{
    /// <summary>
    /// Bounds within AspectType.
    /// </summary>
    public static class AspectEnum
    {
        /// <summary>
        /// First type after the five major aspects (Asp0, Asp180, Asp90, Asp60, Asp120 are 0 to
        /// 4), so Type &lt; Parallel picks the major ones, as (int)Type &lt; 5 does elsewhere.
        /// </summary>
        public const AspectType Parallel = (AspectType)5;
    }
}
