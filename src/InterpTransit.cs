/*
 * Transit interpretation row with the author id matched against the Authors table.
 */
namespace AstrologicalChartsPro
{
    public class InterpTransit : Interpretation
    {
        public int AuthorId { get; set; }
    }
}
