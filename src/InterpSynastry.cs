/*
 * Synastry interpretation row with the author id matched against the Authors table.
 */
namespace AstrologicalChartsPro
{
    public class InterpSynastry : Interpretation
    {
        public int AuthorId { get; set; }
    }
}
