/*
 * Loads transit interpretations from the TransitObjAspData SQLite file, using the Ru or En table
 * according to NamedInstance.IsRus. The constructor caches the authors only in Russian mode, and
 * GetInterpretations prefixes their names to descriptions. Each requested id yields rows matched
 * by Id, or else by Tag, each titled with the requested title and appended in request order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Util;
using SQLite;

namespace AstrologicalChartsPro
{
    public class InterpTransitDataContext
    {
        private SQLiteConnection interpretCon;
        private string table = "InterpTransit";
        private List<Authors> authors;
     
        string dbPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

        public InterpTransitDataContext()
        {
            interpretCon = new SQLiteConnection(System.IO.Path.Combine(
                    dbPath, "TransitObjAspData"), true);
            
            if (NamedInstance.IsRus)
            {
                table += "Ru";
                authors = interpretCon.Query<Authors>("SELECT * FROM Authors");
            }
            else
                table += "En";
        }

        public List<InterpTransit> GetInterpretations(List<IdTitle> list)
        {
            if (list != null)
            {
                var result = new List<InterpTransit>();
                foreach (var idT in list)
                {
                    // Tag is queried with the same value only when no row has that Id.
                    var words = interpretCon.Query<InterpTransit>("SELECT * FROM " + table + " WHERE Id=?", idT.Id);
                    if (words != null && words.Count == 0)
                        words = interpretCon.Query<InterpTransit>("SELECT * FROM " + table + " WHERE Tag=?", idT.Id);

                    if (words != null && words.Any())
                    {
                        foreach (var interp in words)
                        {
                            interp.Title = idT.Title;

                            // Outside Russian mode authors stays null, so descriptions are left as
                            // stored.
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
            // Null input gives null, and input with no matches gives an empty list.
            return null;
        }
    }
}
