/*
 * Row of the Authors table: an author's id and display name.
 */
namespace AstrologicalChartsPro
{
    public class Authors
    { 
        public int IdAuthor { get; set; }
        public string NameAuthor { get; set; }
    }
}
