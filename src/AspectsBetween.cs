namespace AstrologicalChartsPro
{
    /// <summary>
    /// Values of the "AspectsBetween" setting: 0 aspects within each chart, 1 only aspects between
    /// the two charts, Between both kinds together.
    /// </summary>
    public enum AspectsBetween
    {
        Between = 2,
    }
}
