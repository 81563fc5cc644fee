using System;
using System.Collections.Generic;
using System.Linq;

namespace DataGen
{
    /// <summary>
    /// ObjZodAspData, TransitObjAspData, SynastryObjAspData and ObjectsDescription: one plain row
    /// in Russian and one in English for each key that the screens look up, worded from the parts
    /// of the key. Keys: object or lot in sign "Sun.Ari" and in house "Moon.4", retrograde or
    /// stationary "Mercury.R"/".S", void-of-course Moon "Moon.v/c", aspect "Sun.Asp90.Moon" (lower
    /// Planet value first, two lots in either order; transits: transiting body first) and to an
    /// angle "Venus.Asp0.Asc", house cusp sign "1.Leo" and house lord "1.10", transit in a natal
    /// house "Jupiter.7" and to a natal lot "Sun.Asp0.GrebAll"; descriptions by Planet name,
    /// dignity and aspect figure.
    /// </summary>
    static class Texts
    {
        /// <summary>The Planet enum (MainData.cs) from Earth to Aza: name, English, Russian.</summary>
        static readonly (string Id, string En, string Ru)[] Objects =
        {
            ("Earth", "Earth", "Земля"), ("Sun", "Sun", "Солнце"), ("Moon", "Moon", "Луна"), ("Mercury", "Mercury", "Меркурий"),
            ("Venus", "Venus", "Венера"), ("Mars", "Mars", "Марс"), ("Jupiter", "Jupiter", "Юпитер"),
            ("Saturn", "Saturn", "Сатурн"), ("Uranus", "Uranus", "Уран"), ("Neptune", "Neptune", "Нептун"),
            ("Pluto", "Pluto", "Плутон"), ("Cerera", "Ceres", "Церера"), ("Pallada", "Pallas", "Паллада"),
            ("Junona", "Juno", "Юнона"), ("Vesta", "Vesta", "Веста"), ("Hiron", "Chiron", "Хирон"),
            ("Fall", "Pholus", "Фол"), ("Lilit", "Lilith", "Лилит"), ("NodeUpTrue", "North Node", "Северный узел"),
            ("NodeDownTrue", "South Node", "Южный узел"), ("Selena", "Selena", "Селена"), ("WhiteMoon", "White Moon", "Белая Луна"),
            ("Kupidon", "Cupido", "Купидон"), ("Gades", "Hades", "Гадес"), ("Zevs", "Zeus", "Зевс"),
            ("Kronos", "Kronos", "Кронос"), ("Apollon", "Apollon", "Аполлон"), ("Admetos", "Admetos", "Адмет"),
            ("Vulkan", "Vulcan", "Вулкан"), ("Poseidon", "Poseidon", "Посейдон"), ("Prozerpina", "Proserpina", "Прозерпина"),
            ("NodeUpMidle", "Mean North Node", "Средний северный узел"), ("NodeDownMidle", "Mean South Node", "Средний южный узел"),
            ("Irida", "Eris", "Эрида"), ("Priap", "Priapus", "Приап"), ("Razi", "Razi", "Рази"),
            ("Haurang", "Haurang", "Хаурванг"), ("Vanand", "Vanand", "Ванант"), ("Vakshia", "Vakshia", "Вакшия"),
            ("Rapitvina", "Rapitvina", "Рапитвина"), ("Druge", "Druge", "Друже"), ("Tishtar", "Tishtar", "Тиштар"),
            ("Aza", "Aza", "Аза"),
        };

        /// <summary>The lots that NatalDataContext seeds, by their Tag (LotFormula.cs).</summary>
        static readonly (string Id, string En, string Ru)[] Lots =
        {
            ("GrebCross", "Lot of the Head", "Жребий головы"), ("GrebFortuna", "Lot of Fortune", "Жребий фортуны"),
            ("GrebSocroven", "Lot of Treasure", "Жребий сокровенного"), ("GrebStone", "Lot of Stone", "Жребий камня"),
            ("GrebHappy", "Lot of Weight", "Жребий веса"), ("GrebHealth", "Lot of Health", "Жребий здоровья"),
            ("GrebIllness", "Lot of Illness", "Жребий болезни"), ("GrebLove", "Lot of Love", "Жребий любви"),
            ("GrebCherva", "Lot of Illness (second)", "Второй жребий болезни"), ("GrebChildren", "Lot of Children", "Жребий детей"),
            ("GrebMoney", "Lot of Money", "Жребий денег"), ("GrebDeath", "Lot of Death", "Жребий смерти"),
        };

        /// <summary>A natal lot as the prediction list names it (Planet.GrebAll).</summary>
        static readonly (string Id, string En, string Ru) AnyLot = ("GrebAll", "lot", "жребий");

        static readonly (string Id, string En, string Ru)[] Signs =
        {
            ("Ari", "Aries", "Овен"), ("Tau", "Taurus", "Телец"), ("Gem", "Gemini", "Близнецы"), ("Cnc", "Cancer", "Рак"),
            ("Leo", "Leo", "Лев"), ("Vir", "Virgo", "Дева"), ("Lib", "Libra", "Весы"), ("Sco", "Scorpio", "Скорпион"),
            ("Sgr", "Sagittarius", "Стрелец"), ("Cap", "Capricorn", "Козерог"), ("Aqr", "Aquarius", "Водолей"), ("Psc", "Pisces", "Рыбы"),
        };

        /// <summary>The AspectType members (DrawData.cs); those without a name here are called by their angle.</summary>
        static readonly (string Id, string En, string Ru)[] Aspects =
        {
            ("Asp0", "conjunction", "соединение"), ("Asp180", "opposition", "оппозиция"), ("Asp90", "square", "квадрат"),
            ("Asp60", "sextile", "секстиль"), ("Asp120", "trine", "трин"), ("Asp30", "semi-sextile", "полусекстиль"),
            ("Asp150", "quincunx", "квинконс"), ("Asp45", "semi-square", "полуквадрат"), ("Asp135", "sesquiquadrate", "полутораквадрат"),
            ("Asp72", null, null), ("Asp144", null, null), ("Asp108", null, null), ("Asp36", null, null), ("Asp40", null, null),
            ("Asp80", null, null), ("Asp100", null, null), ("Asp160", null, null), ("Asp20", null, null), ("Asp51", null, null),
            ("Asp102", null, null),
        };

        /// <summary>The House members that aspects to an angle name.</summary>
        static readonly (string Id, string En, string Ru)[] Angles =
        {
            ("Asc", "Ascendant", "Асцендент"), ("Mc", "Midheaven", "Середина неба"), ("Vx", "Vertex", "Вертекс"),
        };

        static readonly int[] Houses = Enumerable.Range(1, 12).ToArray();

        /// <summary>A text in English and in Russian.</summary>
        struct Text
        {
            public string En, Ru;
            public Text(string en, string ru) { En = en; Ru = ru; }
        }

        static Text Name((string Id, string En, string Ru) item)
        {
            return new Text(item.En, item.Ru);
        }

        static Text AspectName((string Id, string En, string Ru) a)
        {
            var angle = a.Id.Substring(3);
            return new Text(a.En ?? "aspect of " + angle + "°", a.Ru ?? "аспект " + angle + "°");
        }

        static string Capital(string s)
        {
            return char.ToUpperInvariant(s[0]) + s.Substring(1);
        }

        /// <summary>Everything that can be shown and aspected: the Planet members, then the lots.</summary>
        static IEnumerable<(string Id, string En, string Ru)> Bodies
        {
            get { return Objects.Concat(Lots); }
        }

        /// <summary>
        /// The pairs of bodies in key order (the lower Planet value first), with a body paired with
        /// itself when self is set; two lots share Planet.GrebAll, so they come in both orders.
        /// </summary>
        static IEnumerable<((string Id, string En, string Ru), (string Id, string En, string Ru))> Pairs(bool self)
        {
            var all = Bodies.ToList();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = self ? i : i + 1; j < all.Count; j++)
                {
                    yield return (all[i], all[j]);
                    if (j != i && Lots.Contains(all[i]))
                    {
                        yield return (all[j], all[i]);
                    }
                }
            }
        }

        public static void Write(string dir)
        {
            if (Db.Missing(dir, "ObjZodAspData"))
            {
                WriteInterpretations(dir, "ObjZodAspData", "Interpretation", false, Chart());
            }
            if (Db.Missing(dir, "TransitObjAspData"))
            {
                WriteInterpretations(dir, "TransitObjAspData", "InterpTransit", true, Transits());
            }
            if (Db.Missing(dir, "SynastryObjAspData"))
            {
                WriteInterpretations(dir, "SynastryObjAspData", "InterpSynastry", true, Synastry());
            }
            if (Db.Missing(dir, "ObjectsDescription"))
            {
                WriteDescriptions(dir);
            }
        }

        /// <summary>
        /// The tables prefix+"Ru" and prefix+"En" (Id, Title, Description, Tag; with AuthorId and
        /// the Authors table where the app reads them). The title is the caller's in the app, so it
        /// holds the same text as the description here.
        /// </summary>
        static void WriteInterpretations(string dir, string file, string prefix, bool authors, IEnumerable<(string Id, Text Text)> rows)
        {
            var list = rows.ToList();
            using (var db = new Db(dir, file))
            {
                foreach (var ru in new[] { true, false })
                {
                    var columns = new List<string> { "Id TEXT PRIMARY KEY", "Title TEXT", "Description TEXT", "Tag TEXT" };
                    if (authors)
                    {
                        columns.Add("AuthorId INTEGER");
                    }
                    var insert = db.Table(prefix + (ru ? "Ru" : "En"), columns.ToArray());
                    foreach (var (id, text) in list)
                    {
                        var s = ru ? text.Ru : text.En;
                        if (authors)
                        {
                            Db.Row(insert, id, s, s, null, 1);
                        }
                        else
                        {
                            Db.Row(insert, id, s, s, null);
                        }
                    }
                }
                if (authors)
                {
                    Db.Row(db.Table("Authors", "IdAuthor INTEGER PRIMARY KEY", "NameAuthor TEXT"), 1, "DataGen");
                }
                db.Finish();
            }
        }

        /// <summary>The rows of one chart (InterpType 0).</summary>
        static IEnumerable<(string, Text)> Chart()
        {
            foreach (var o in Bodies)
            {
                var p = Name(o);
                foreach (var z in Signs)
                {
                    yield return (o.Id + "." + z.Id, new Text(p.En + " in " + z.En + ".", p.Ru + " в знаке " + z.Ru + "."));
                }
                foreach (var h in Houses)
                {
                    yield return (o.Id + "." + h, new Text(p.En + " in house " + h + ".", p.Ru + " в " + h + " доме."));
                }
            }
            // Retrograde and stationary states: the bodies from Mercury to Vesta.
            foreach (var o in Objects.Skip(3).Take(12))
            {
                yield return (o.Id + ".R", new Text(o.En + " is retrograde.", o.Ru + ": ретроградное движение."));
                yield return (o.Id + ".S", new Text(o.En + " is stationary.", o.Ru + ": стояние."));
            }
            // The Moon's state mark when void of course (the string vcShow).
            yield return ("Moon.v/c", new Text("The Moon is void of course.", "Луна без курса."));
            foreach (var a in Aspects)
            {
                var asp = AspectName(a);
                foreach (var (first, second) in Pairs(false))
                {
                    yield return (first.Id + "." + a.Id + "." + second.Id,
                        new Text(first.En + " " + asp.En + " " + second.En + ".", Capital(asp.Ru) + ": " + first.Ru + " — " + second.Ru + "."));
                }
                foreach (var o in Bodies)
                {
                    foreach (var angle in Angles)
                    {
                        yield return (o.Id + "." + a.Id + "." + angle.Id,
                            new Text(o.En + " " + asp.En + " " + angle.En + ".", Capital(asp.Ru) + ": " + o.Ru + " — " + angle.Ru + "."));
                    }
                }
            }
            foreach (var h in Houses)
            {
                foreach (var z in Signs)
                {
                    yield return (h + "." + z.Id, new Text("Cusp of house " + h + " in " + z.En + ".", "Куспид " + h + " дома в знаке " + z.Ru + "."));
                }
                foreach (var h2 in Houses)
                {
                    yield return (h + "." + h2, new Text("Lord of house " + h + " in house " + h2 + ".", "Управитель " + h + " дома в " + h2 + " доме."));
                }
            }
        }

        /// <summary>Transits (InterpType 1): transiting body first, then the natal point.</summary>
        static IEnumerable<(string, Text)> Transits()
        {
            foreach (var t in Bodies)
            {
                foreach (var a in Aspects)
                {
                    var asp = AspectName(a);
                    foreach (var n in Bodies.Concat(Angles).Append(AnyLot))
                    {
                        yield return (t.Id + "." + a.Id + "." + n.Id,
                            new Text("Transiting " + t.En + " " + asp.En + " natal " + n.En + ".", "Транзит. " + Capital(asp.Ru) + ": " + t.Ru + " — " + n.Ru + " радикса."));
                    }
                }
                foreach (var h in Houses)
                {
                    yield return (t.Id + "." + h, new Text("Transiting " + t.En + " in natal house " + h + ".", "Транзит. " + t.Ru + " в " + h + " доме радикса."));
                }
            }
        }

        /// <summary>Synastry (InterpType 2): pairs in Planet order, a body with itself included.</summary>
        static IEnumerable<(string, Text)> Synastry()
        {
            foreach (var a in Aspects)
            {
                var asp = AspectName(a);
                foreach (var (first, second) in Pairs(true))
                {
                    yield return (first.Id + "." + a.Id + "." + second.Id,
                        new Text(first.En + " of one partner " + asp.En + " " + second.En + " of the other.", "Синастрия. " + Capital(asp.Ru) + ": " + first.Ru + " — " + second.Ru + "."));
                }
                foreach (var o in Bodies)
                {
                    foreach (var angle in Angles)
                    {
                        yield return (o.Id + "." + a.Id + "." + angle.Id,
                            new Text(o.En + " of one partner " + asp.En + " the " + angle.En + " of the other.", "Синастрия. " + Capital(asp.Ru) + ": " + o.Ru + " — " + angle.Ru + "."));
                    }
                }
            }
        }

        /// <summary>
        /// ObjDescriptionRu/En (IdObj, ObjDescription): the name of each Planet member, the four
        /// dignities (ZodiacList.cs) and the aspect figures (FiguresInfoActivity.cs) with the
        /// aspects that make them.
        /// </summary>
        static void WriteDescriptions(string dir)
        {
            var rows = Objects.Select(o => (o.Id, Name(o))).Concat(new (string, Text)[]
            {
                ("Obitel", new Text("Domicile.", "Обитель.")),
                ("Izgnanie", new Text("Detriment.", "Изгнание.")),
                ("Exaltation", new Text("Exaltation.", "Экзальтация.")),
                ("Padenie", new Text("Fall.", "Падение.")),
                ("Taukvad", new Text("T-square: an opposition and two squares to a third point.", "Тау-квадрат: оппозиция и два квадрата к третьей точке.")),
                ("Tvorchisk", new Text("Creative triangle: an opposition, a trine and a sextile.", "Творческий треугольник: оппозиция, трин и секстиль.")),
                ("Bisekstil", new Text("Bisextile: two sextiles and a trine.", "Бисекстиль: два секстиля и трин.")),
                ("Trigon", new Text("Grand trine: three trines.", "Большой тригон: три трина.")),
                ("Krest", new Text("Grand cross: two oppositions and four squares.", "Большой крест: две оппозиции и четыре квадрата.")),
                ("Priamoug", new Text("Rectangle: two oppositions, two trines and two sextiles.", "Прямоугольник: две оппозиции, два трина и два секстиля.")),
                ("Trapets", new Text("Trapezium: two creative triangles on one opposition.", "Трапеция: два творческих треугольника на одной оппозиции.")),
                ("Parus", new Text("Sail: a grand trine with an opposition and two sextiles.", "Парус: большой тригон с оппозицией и двумя секстилями.")),
                ("NoFig", new Text("No aspect figures.", "Аспектных фигур нет.")),
            }).ToList();
            using (var db = new Db(dir, "ObjectsDescription"))
            {
                foreach (var ru in new[] { true, false })
                {
                    var insert = db.Table("ObjDescription" + (ru ? "Ru" : "En"), "IdObj TEXT PRIMARY KEY", "ObjDescription TEXT");
                    foreach (var (id, text) in rows)
                    {
                        Db.Row(insert, id, ru ? text.Ru : text.En);
                    }
                }
                db.Finish();
            }
        }
    }
}
