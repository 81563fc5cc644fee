/*
 * Keeps the user's charts, chart catalogs, custom interpretations and lot formulas from the
 * NatalData SQLite file in in-memory lists, creating the tables on construction and seeding
 * defaults when a table is empty. Each public insert or delete writes to the database and then
 * applies the same change to the matching list, while the update methods only write the given
 * object. Charts are held sorted by Name, and inserting or renaming replaces that list with a
 * newly sorted one. InitNatal reopens the connection after Dispose without reloading the lists.
 */
using SQLite;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace AstrologicalChartsPro {
    public class NatalDataContext : IDisposable {
        SQLiteConnection natalCon;
        /// <summary>
        /// Returns the list current at the time of the call; InsertNatal, and UpdateNatal with a
        /// renamed chart, assign a new list, so a reference taken earlier stops reflecting later
        /// changes.
        /// </summary>
        public List<Natal> Natals { get { return natals; } }
        private List<Natal> natals;

        public List<CatalogNatal> Catalogs { get { return catalogs; } }
        private List<CatalogNatal> catalogs;
        string dbName = "NatalData";
        string dbPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        public List<MyInterpretation> Interpretations { get { return interpretations; } }
        List<MyInterpretation> interpretations;

        public List<LotFormula> Lots { get { return lots; } }
        List<LotFormula> lots;

        /// <summary>
        /// Only reopens the connection; the in-memory lists keep what was loaded before and are not
        /// refreshed from the file.
        /// </summary>
        public void InitNatal() {
            natalCon = new SQLiteConnection(Path.Combine(dbPath, dbName), false);
        }

        public NatalDataContext() {
            natalCon = new SQLiteConnection(Path.Combine(dbPath, dbName), false);
            natalCon.CreateTable<Natal>(CreateFlags.None);
            natalCon.CreateTable<CatalogNatal>(CreateFlags.None);
            natalCon.CreateTable<MyInterpretation>(CreateFlags.None);
            natalCon.CreateTable<LotFormula>(CreateFlags.None);
            catalogs = GetCatalogs();
            // A new or empty database gets one catalog named by language. It is read back so the
            // list holds the stored row, and every existing chart is then moved to catalog 1, the
            // id the sample charts also use.
            if (catalogs == null || !catalogs.Any()) {
                string cc = NamedInstance.IsRus ? "Каталог 1" : "Catalog 1";
                natalCon.Insert(new CatalogNatal { Name = cc });
                catalogs = GetCatalogs();
                natalCon.Execute("UPDATE Natal Set CatalogId=1");
            }
            natals = GetNatals();
            // Four sample charts are inserted, two by each method, and the list is reloaded so it
            // is sorted by Name and carries the stored ids.
            if (natals == null || !natals.Any()) {
                CreateNatalSample();
                CreateNatalSample2();
                natals = GetNatals();
            }

            interpretations = GetInterpretation();
            // A null result is replaced by an empty list so InsertInterpretation and
            // DeleteInterpretation can always use it.
            if (interpretations == null) {
                interpretations = new List<MyInterpretation>();
            }

            lots = Getlots();
            // Twelve default formulas are seeded, with display names taken from Android string
            // resources for the current locale, then read back into the list.
            if (lots == null || !lots.Any()) {
                natalCon.Insert(new LotFormula(Android.App.Application.Context.GetString(Resource.String.glb_GrebGlava_s), "cross", 114, 2, 4, 0, 6, "GrebCross"));
                natalCon.Insert(new LotFormula(Android.App.Application.Context.GetString(Resource.String.glb_GrebFortuna_s), "Fortuna", 114, 2, 1, 0, 0, "GrebFortuna"));
                natalCon.Insert(new LotFormula(Android.App.Application.Context.GetString(Resource.String.glb_GrebSocr_s), "Center", 114, 2, 0, 0, 1, "GrebSocroven"));
                natalCon.Insert(new LotFormula(Android.App.Application.Context.GetString(Resource.String.glb_GrebStone_s), "Stone", 114, 2, 6, 0, 4, "GrebStone"));
                natalCon.Insert(new LotFormula(Android.App.Application.Context.GetString(Resource.String.glb_GrebVesik_s), "happy", 114, 2, 3, 0, 5, "GrebHappy"));
                natalCon.Insert(new LotFormula(Android.App.Application.Context.GetString(Resource.String.glb_GrebZdor_s), "Health", 114, 2, 0, 0, 5, "GrebHealth"));
                natalCon.Insert(new LotFormula(Android.App.Application.Context.GetString(Resource.String.glb_GrebNeZvali_s), "Illness", 114, 2, 1, 0, 6, "GrebIllness"));
                natalCon.Insert(new LotFormula(Android.App.Application.Context.GetString(Resource.String.glb_GrebLove_s), "heart", 114, 2, 3, 0, 204, "GrebLove"));
                natalCon.Insert(new LotFormula(Android.App.Application.Context.GetString(Resource.String.glb_GrebChervi_s), "cherva", 114, 2, 3, 0, 0, "GrebCherva"));
                natalCon.Insert(new LotFormula(Android.App.Application.Context.GetString(Resource.String.glb_GrebDeti_s), "baby", 114, 2, 2, 0, 9, "GrebChildren"));
                natalCon.Insert(new LotFormula(Android.App.Application.Context.GetString(Resource.String.glb_GrebMoney_s), "money", 114, 2, 202, 0, 6, "GrebMoney"));
                natalCon.Insert(new LotFormula(Android.App.Application.Context.GetString(Resource.String.glb_GrebSmert_s), "death", 114, 2, 108, 0, 1, "GrebDeath"));
                lots = Getlots();
            }

        }

        /// <summary>
        /// Работа с гороскопами
        /// </summary>
        private List<Natal> GetNatals() {
            return natalCon.Query<Natal>("SELECT * FROM Natal ORDER BY Name");
        }

        private List<CatalogNatal> GetCatalogs() {
            return natalCon.Query<CatalogNatal>("SELECT * FROM CatalogNatal");
        }
        /// <summary>
        /// Работа с пользовательскими толкованиями
        /// </summary>
        private List<MyInterpretation> GetInterpretation() {
            return natalCon.Query<MyInterpretation>("SELECT * FROM MyInterpretation");
        }
        /// <summary>
        /// Получение списка формул всех новых греческих лотов
        /// </summary>
        private List<LotFormula> Getlots() {
            return natalCon.Query<LotFormula>("SELECT * FROM LotFormula");
        }
        /// <summary>
        /// Удаление всех фотографий у всех гороскопов
        /// </summary>
        public void DeletePhotos() {
            // Clears the column for every row in one statement, then mirrors it on the loaded
            // charts so they match without a reload.
            natalCon.Execute("UPDATE Natal Set PhotoPath=''");
            foreach (var item in natals) {
                item.PhotoPath = string.Empty;
            }
        }

        public Natal GetNatalById(int id) {
            return natals.FirstOrDefault(n => n.IdNatal == id);
        }
        public void InsertNatal(Natal nat) {
            // Zodiac fields are filled before the write so the stored row already carries them.
            StaticAstroData.Adc.SetZodiacs(nat);
            natalCon.Insert(nat);
            natals.Add(nat);
            // Re-sorting builds a new list rather than sorting in place, keeping the Name order
            // that GetNatals also produces.
            natals = natals.OrderBy(o => o.Name).ToList();
        }
        public void UpdateNatal(Natal nat, bool nameChanged = false) {
            StaticAstroData.Adc.SetZodiacs(nat);
            natalCon.Update(nat);
            // The chart object is already in the list, so it only needs re-sorting when its Name
            // changed; callers must pass true then to keep the order.
            if (nameChanged) {
                natals = natals.OrderBy(o => o.Name).ToList();
            }
        }
        public void DeleteNatal(Natal nat) {
            // The last remaining chart is never deleted: with one chart this call does nothing, so
            // the list never becomes empty.
            if (natals.Count > 1) {
                natalCon.Delete(nat);
                natals.Remove(nat);
            }
        }

        public void InsertCatalog(CatalogNatal cat) {
            natalCon.Insert(cat);
            catalogs.Add(cat);
        }

        /// <summary>
        /// Writes only the database; the list stays in step only when the caller edited the
        /// instance already held in catalogs.
        /// </summary>
        public void UpdateCatalog(CatalogNatal cat) {
            natalCon.Update(cat);
        }
        public void Dispose() {
            natalCon.Close();
            natalCon.Dispose();
        }

        /// <summary>
        /// Both sample methods insert one pair each and swap which pair comes first by language, so
        /// either language ends up with all four charts, named in that language.
        /// </summary>
        private void CreateNatalSample() {
            if (NamedInstance.IsRus) {
                natalCon.Insert(new Natal {
                    Name = "Владимир Путин",
                    CityId = 22128,
                    DateTimeValue = new DateTime(1952, 10, 7, 9, 30, 0),
                    GmtValue = 3,
                    Notes = "Президент России",
                    CatalogId = 1,
                    ZodTrop = 180,
                    ZodSid = 150,
                    ZodDrag = 210,
                });
                natalCon.Insert(new Natal {
                    Name = "Людмила Путина",
                    CityId = 20363,
                    DateTimeValue = new DateTime(1958, 1, 6, 12, 0, 0),
                    GmtValue = 3,
                    Notes = string.Empty,
                    CatalogId = 1,
                    ZodTrop = 270,
                    ZodSid = 240,
                    ZodDrag = 60,
                });

            } else
                {
                natalCon.Insert(new Natal {
                    Name = "Donald Trump",
                    CityId = 45500,
                    DateTimeValue = new DateTime(1946, 6, 14, 10, 54, 0),
                    GmtValue = -4,
                    Notes = "President of the United States",
                    CatalogId = 1,
                    ZodTrop = 60,
                    ZodSid = 30,
                    ZodDrag = 0,
                });
                natalCon.Insert(new Natal {
                    Name = "Melania Trump",
                    CityId = 24286,
                    DateTimeValue = new DateTime(1970, 4, 26, 12, 0, 0),
                    GmtValue = 1,
                    Notes = string.Empty,
                    CatalogId = 1,
                    ZodTrop = 30,
                    ZodSid = 0,
                    ZodDrag = 30,
                });
            }
        }
        private void CreateNatalSample2() {
            if (NamedInstance.IsRus) {
                natalCon.Insert(new Natal {
                    Name = "Дональд Трамп",
                    CityId = 45500,
                    DateTimeValue = new DateTime(1946, 6, 14, 10, 54, 0),
                    GmtValue = -4,
                    Notes = "Президент США",
                    CatalogId = 1,
                    ZodTrop = 60,
                    ZodSid = 30,
                    ZodDrag = 0,
                });
                natalCon.Insert(new Natal {
                    Name = "Меланья Трамп",
                    CityId = 24286,
                    DateTimeValue = new DateTime(1970, 4, 26, 12, 0, 0),
                    GmtValue = 1,
                    Notes = string.Empty,
                    CatalogId = 1,
                    ZodTrop = 30,
                    ZodSid = 0,
                    ZodDrag = 30,
                });
            } else {
                natalCon.Insert(new Natal {
                    Name = "Vladimir Putin",
                    CityId = 22128,
                    DateTimeValue = new DateTime(1952, 10, 7, 9, 30, 0),
                    GmtValue = 3,
                    Notes = "President of Russia",
                    CatalogId = 1,
                    ZodTrop = 180,
                    ZodSid = 150,
                    ZodDrag = 210,
                });
                natalCon.Insert(new Natal {
                    Name = "Ludmila Putina",
                    CityId = 20363,
                    DateTimeValue = new DateTime(1958, 1, 6, 12, 0, 0),
                    GmtValue = 3,
                    Notes = string.Empty,
                    CatalogId = 1,
                    ZodTrop = 270,
                    ZodSid = 240,
                    ZodDrag = 60,
                });

            }
        }
        public void InsertInterpretation(MyInterpretation item) {
            // SetUid is called before the insert so the row is written with it.
            item.SetUid();
            natalCon.Insert(item);
            interpretations.Add(item);
        }
        public void DeleteInterpretation(MyInterpretation item) {
            natalCon.Delete(item);
            interpretations.Remove(item);
        }

        public void UpdateInterpretation(MyInterpretation item) {
            natalCon.Update(item);
        }

        /// <summary>
        /// Creates a user lot formula with a null final argument, unlike the seeded formulas,
        /// stores it, and registers a LotInstance in the static lists so it is available at once
        /// without rebuilding them.
        /// </summary>
        public void InsertLot(string name, string icon, int obj1, int zn1, int obj2, int zn2, int obj3) {
            LotFormula lf = new LotFormula(name, icon, obj1, zn1, obj2, zn2, obj3,null);
            natalCon.Insert(lf);
            lots.Add(lf);
            // The same LotInstance is shared by all four registrations.
            var li = new LotInstance(lf);
            LotInstance.ListLotInst.Add(li);
            SkyInstance.ListAllInst.Add(li);
            SkyInstanceNameValue.AddGreb(new SkyInstanceNameValue(li));
            SkyInstanceNameValue2.AddGreb2(new SkyInstanceNameValue2(li));
        }

        /// <summary>
        /// Like UpdateCatalog, writes only the database row.
        /// </summary>
        public void UpdateLot(LotFormula lf) {
            natalCon.Update(lf);
        }

    }
}
