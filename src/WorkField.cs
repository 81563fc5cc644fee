namespace AstrologicalChartsPro
{
    /// <summary>
    /// Aspect.Active values with a meaning of their own: 0 is off, 1 on and 2 dashed; Transit (the
    /// fourth choice) keeps the aspect in the lists and tables but draws no line on the wheel.
    /// </summary>
    public enum WorkField
    {
        Transit = 3,
    }
}
