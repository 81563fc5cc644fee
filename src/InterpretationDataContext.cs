/*
 * Defines the records passed between the chart screens and the interpretation database, and reads
 * interpretation texts from a local SQLite file. A caller gives GetInterpretations a list of
 * IdTitle pairs. Each Id is looked up in a language-specific table, and the rows come back
 * carrying the caller's title. MyInterpretation adds a stored key, built from its Type and Id, for
 * user-written entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SQLite;

namespace AstrologicalChartsPro
{
    public struct IdTitle
    {
        public string Id;
        public string Title;
        //0 - SkyInstance, 1 - Transit, 2 - Synastry
        public int InterpType;

        public IdTitle(string id, string title, int interpType=0)
        {
            Id = id;
            Title = title;
            InterpType = interpType;
        }
    }

    public class IdNameImage
    {
        public int Id { get; private set; }
        public string Name { get; private set; }
        public int ImgRes { get; private set; }

        /// <summary>
        /// The parameterless form leaves Id at -2, with no name and no image.
        /// </summary>
        public IdNameImage()
        {
            Id = -2;
        }

        public IdNameImage(int id, string name)
        {
            Id = id;
            Name = name;
        }

        /// <summary>
        /// Takes only the Id and the image resource; Name stays null.
        /// </summary>
        public IdNameImage(SkyInstance inst)
        {
            Id = inst.Id;
            ImgRes = inst.GetResourceId();
        }
    }

    public class Interpretation
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string Tag { get; set; }
    }

    public class MyInterpretation : Interpretation
    {
        [PrimaryKey]
        public string Uid { get; set; }

        public int Type { get; set; }

        /// <summary>
        /// Builds the primary key from Type and Id, so Type 1 with Id "X" gives "1-X". Call it
        /// after both are set. The same Id can be stored once per type.
        /// </summary>
        public void SetUid()
        {
            Uid = Type.ToString() + "-" + Id;
        }
    }

    public class InterpretationDataContext
    {
        private SQLiteConnection interpretCon;
        string dbPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        /// <summary>
        /// The constructor adds a Ru or En suffix to the base table name, so one context reads one
        /// language for its whole life.
        /// </summary>
        string table = "Interpretation";

        public InterpretationDataContext()
        {
            interpretCon = new SQLiteConnection(Path.Combine(dbPath, "ObjZodAspData"), true);
            if (NamedInstance.IsRus)
            {
                table += "Ru";
            }
            else
            {
                table += "En";
            }
        }

        /// <summary>
        /// Looks each item up first by Id and, when no row matches, by Tag, so one item can yield
        /// several rows. Items with no match add nothing. A null list gives null rather than an
        /// empty list. InterpType is not read here.
        /// </summary>
        public List<Interpretation> GetInterpretations(List<IdTitle> list)
        {
            if (list != null)
            {
                List<Interpretation> res = new List<Interpretation>();
                foreach (var item in list)
                {

                    // The table name is joined into the query text because SQLite parameters bind
                    // only values. The Id itself is passed as a parameter.
                    var resQuery = interpretCon.Query<Interpretation>("SELECT * FROM " + table + " WHERE Id=?", item.Id);
                    if (resQuery != null && resQuery.Count == 0)
                    {
                        resQuery = interpretCon.Query<Interpretation>("SELECT * FROM " + table + " WHERE Tag=?", item.Id);
                    }
                    if (resQuery != null && resQuery.Any())
                    {
                        foreach (var q in resQuery)
                        {
                            // Stored titles are replaced by the title the caller supplied.
                            q.Title = item.Title;
                        }
                        res.AddRange(resQuery);
                    }
                }
                return res;
            }
            return null;
        }
    }
}
