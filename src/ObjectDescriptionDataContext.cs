/*
 * Returns object descriptions from the ObjectsDescription SQLite file, loading the whole Ru or En
 * table into a dictionary on the first lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace AstrologicalChartsPro
{
    public class ObjectDescriptionDataContext
    {
        private SQLiteConnection objDescrCon;
       
        string dbPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        private Dictionary<string, string> dictObjDescr = new Dictionary<string, string>();

        public ObjectDescriptionDataContext()
        {
            objDescrCon = new SQLiteConnection(System.IO.Path.Combine(dbPath, "ObjectsDescription"), true);
            if (NamedInstance.IsRus)
                table += "Ru";
            else
                table += "En";
        }

        /// <summary>
        /// Its initializer runs before the constructor body, so the language suffix is appended to
        /// this base name.
        /// </summary>
        private string table = "ObjDescription";

        public string GetDesciption(string id)
        {
            // An empty table leaves the dictionary empty, so the query repeats on every call; a
            // duplicate IdObj would make Add throw.
            if (!dictObjDescr.Any())
            {
                var data = objDescrCon.Query<ObjectDescription>("SELECT * FROM " + table);

                foreach (var d in data)
                {
                    dictObjDescr.Add(d.IdObj, d.ObjDescription);
                }
            }
            if (dictObjDescr.ContainsKey(id))
                return dictObjDescr[id];
            // Unknown ids give an empty string.
            return string.Empty;
        }
    }

    public class ObjectDescription
    {
        public string IdObj { get; set; }

        public string ObjDescription { get; set; }
    }
}
