/*
 * Loads synastry interpretations from the SynastryObjAspData SQLite file, using the Ru or En table
 * according to NamedInstance.IsRus. The constructor caches the authors only in Russian mode, and
 * GetInterpretations then prefixes their names to descriptions. Each requested id yields rows
 * matched by Id, or else by Tag, which are titled and appended in request order.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Util;
using SQLite;
using Environment = System.Environment;

namespace AstrologicalChartsPro
{
    public class InterpSynastryDataContext
    {
        private SQLiteConnection interpretCon;
        private string table = "InterpSynastry";
        private List<Authors> authors;
     
        string dbPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

        public InterpSynastryDataContext()
        {
            interpretCon = new SQLiteConnection(System.IO.Path.Combine(dbPath, "SynastryObjAspData"), true);
            if (NamedInstance.IsRus)
            {
                table += "Ru";
                authors = interpretCon.Query<Authors>("SELECT * FROM Authors");
            }
            else
                table += "En";
        }

        public List<InterpSynastry> GetInterpretations(List<IdTitle> list)
        {
            if (list != null)
            {
                var result = new List<InterpSynastry>();
                foreach (var idT in list)
                {
                    // Id is tried first. Only when it returns no rows is the same value matched
                    // against Tag, so one request can yield several rows.
                    var words = interpretCon.Query<InterpSynastry>("SELECT * FROM " + table + " WHERE Id=?", idT.Id);
                    if (words != null && words.Count == 0)
                        words = interpretCon.Query<InterpSynastry>("SELECT * FROM " + table + " WHERE Tag=?", idT.Id);

                    if (words != null && words.Any())
                    {
                        foreach (var interp in words)
                        {
                            // In Russian mode a Tag longer than 33 characters serves as the title;
                            // otherwise the requested item's title is used.
                            if (NamedInstance.IsRus && 
                                !string.IsNullOrEmpty(interp.Tag) && 
                                interp.Tag.Length > 33)
                                interp.Title = interp.Tag;
                            else
                                interp.Title = idT.Title;

                            if (authors != null)
                            {
                                var x = authors.FirstOrDefault(a => a.IdAuthor == interp.AuthorId);

                                if (x != null)
                                    interp.Description = x.NameAuthor + ": " + interp.Description;
                            }
                        }
                        result.AddRange(words);
                    }
                }
                return result;
            }
            // A null list gives null, while a list with no matches gives an empty list.
            return null;
        }
    }
}
