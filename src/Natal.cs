/*
 * Natal is an SQLite-mapped record of one saved chart, with a name, date and time, GMT offset,
 * notes, city and catalog ids, a photo file name and three optional zodiac ids. Two ignored
 * properties work out their values when read. NatalZodiac chooses one of the three ids by the
 * global AstroDataContext.ZodTypes and looks it up in Zodiac.dictZod. PhotoFileUri finds the photo
 * under NatalAdapter.PhotoFolder and caches the Uri it builds. CatalogNatal is a separate mapped
 * row that holds only its own id and name.
 */
using System;
using Android.Content;
using Android.Net;
using Android.OS;
using Uri = Android.Net.Uri;

namespace AstrologicalChartsPro
{
    public class Natal
    {
        #region Fields
        private string photoPath;
        /// <summary>
        /// Cached result of PhotoFileUri: null until a file is found, and reset whenever PhotoPath
        /// is assigned.
        /// </summary>
        private Uri photoFileUri;

        #endregion

        #region Properties
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int IdNatal { get; set; }
        [SQLite.MaxLength(50)]
        public string Name { get; set; }
        public DateTime DateTimeValue { get; set; }
        public float GmtValue { get; set; }
        [SQLite.MaxLength(1000)]
        public string Notes { get; set; }
        public int CityId { get; set; }
        public override string ToString()
        {
            return Name;
        }

        public int CatalogId { get; set; }
        [SQLite.MaxLength(100)]
        public string PhotoPath
        {
            get => photoPath;
            set
            {
                // Clearing the cache makes the next PhotoFileUri read look up the new name instead
                // of returning the Uri of the old file.
                photoFileUri = null;
                photoPath = value;
            }
        }
        public int? ZodTrop { get; set; }
        public int? ZodSid { get; set; }
        public int? ZodDrag { get; set; }
        [SQLite.Ignore]
        public Zodiac NatalZodiac
        {
            get
            {
                // ZodTypes 3 reads ZodDrag, any other positive value reads ZodSid, and zero or
                // below reads ZodTrop; an unset id, or one missing from Zodiac.dictZod, gives null
                // instead of throwing.
                if (AstroDataContext.ZodTypes > 0)
                {
                    if (AstroDataContext.ZodTypes == 3)//dtagonal
                    {
                        if (ZodDrag.HasValue)
                        {
                            if (Zodiac.dictZod.ContainsKey(ZodDrag.Value))
                                return Zodiac.dictZod[ZodDrag.Value];
                        }
                        return null;
                    }
                    else//sid
                    {
                        if (ZodSid.HasValue)
                        {
                            if (Zodiac.dictZod.ContainsKey(ZodSid.Value))
                                return Zodiac.dictZod[ZodSid.Value];
                        }
                        return null;
                    }
                }
                else//trop
                {
                    if (ZodTrop.HasValue)
                    {
                        if (Zodiac.dictZod.ContainsKey(ZodTrop.Value))
                            return Zodiac.dictZod[ZodTrop.Value];
                    }
                    return null;
                }
            }
        }

        [SQLite.Ignore]
        public Uri PhotoFileUri
        {
            get
            {
                // A missing file leaves the cache null, so every later read checks the disk again;
                // once a Uri is built it is reused until PhotoPath is set.
                if (photoFileUri == null && !string.IsNullOrEmpty(photoPath))
                {
                    // PhotoPath is relative to the photo folder, so a PhotoPath of "a.jpg" is
                    // looked up as PhotoFolder/a.jpg.
                    string str = System.IO.Path.Combine(NatalAdapter.PhotoFolder, photoPath);

                    if (System.IO.File.Exists(str))
                    {
                        // The Java file object is needed only to build the Uri, and it is disposed
                        // right after, whether or not a Uri was made.
                        Java.IO.File imgFile = new Java.IO.File(str);
                        if (imgFile.Exists())
                            photoFileUri = Uri.FromFile(imgFile);
                        imgFile.Dispose();
                    }
                }
                return photoFileUri;
            }
        }
        #endregion
    }
    public class CatalogNatal
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int IdCatalog { get; set; }

        [SQLite.MaxLength(50)]
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
