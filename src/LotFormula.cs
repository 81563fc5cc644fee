/*
 * Defines a lot as a SQLite row of three object ids joined by two sign codes, and computes its
 * chart degree and display text. Object ids fall into ranges: below 100 are sky instances, 101 to
 * 117 are house entries and angles, 201 to 212 are house lords, and 1000 and up are lots, which
 * are evaluated through their own formula. GetValue combines the three resolved degrees by the
 * sign codes, with the ± code choosing plus or minus from eph.DayBirth, and normalizes the result
 * with ToAngle360. Formula caches its text until ClearFormula is called.
 */
using System.Collections.Generic;
using System.Linq;

using SQLite;

namespace AstrologicalChartsPro {
    public class LotFormula {
		static string sp;
		static string plusMinus;
		static string plus;
		static string minus;
		/// <summary>
		/// Maps each sign code to its symbol: 0 is minus, 1 is plus and 2 is ±. The codes are the
		/// spinner positions stored in Znak1 and Znak2.
		/// </summary>
		static Dictionary<int, string> dictZnak;
		public static Dictionary<int, string> DictZnak { get { return dictZnak; } }

		static LotFormula () {
			sp = " ";
			plusMinus = "±";
			plus = "+";
			minus = "-";
			dictZnak = new Dictionary<int, string> ();
			dictZnak.Add (0, minus);
			dictZnak.Add (1, plus);
			dictZnak.Add (2, plusMinus);
		}

		#region Конструктор
		public LotFormula() {

		}
		public LotFormula(string name, string icon, int obj1, int zn1, int obj2, int zn2, int obj3, string tg = null) {
			Name = name;
			Icon = icon;
			Object1 = obj1;
			Znak1 = zn1;
			Object2 = obj2;
			Znak2 = zn2;
			Object3 = obj3;
			tag = tg;
        }
        #endregion

        /// <summary>
        /// SQLite assigns this value on insert.
        /// </summary>
        [PrimaryKey, AutoIncrement]
		public int IdLot { get; set; }
		/// <summary>
		/// Not stored. Offsetting IdLot by 1000 puts the value in the range that GetObjectValueById
		/// treats as a lot.
		/// </summary>
		[Ignore]
		public int Uid { get { return IdLot + 1000; } }
		public string Name { get; set; }
		public string Icon { get; set; }
		public int UsingType { get; set; }
		public int Object1 { get; set; }
		public int Znak1 { get; set; }
		public int Object2 { get; set; }
		public int Znak2 { get; set; }
		public int Object3 { get; set; }
		string tag;
		public string Tag {
			get {
				// Built from Icon and IdLot on first read and then kept, so a later change to
				// either no longer alters it.
				if (string.IsNullOrEmpty (tag))
					tag = Icon + IdLot;
				return tag;
			}
			set {
				tag = value;
			}
		}
		public int UsingType1 { get; set; }
		public int UsingType3 { get; set; }
		public int UsingType6 { get; set; }
		public int UsingType9 { get; set; }

		/// <summary>
		/// Получить значение объекта по его Id
		/// </summary>
		public static float GetObjectValueById(int id, EphemeridesMidle eph, HomesBase hs) {
			// Each id range resolves differently; an id with no match in its range yields 0.
			if (id < 100) {
				var inst = SkyInstance.ListAllInst.FirstOrDefault (s => s.Id == id);
				return inst == null ? 0 : inst.PropertyFuncDegree (eph);
			}
			if (id < 1000) {
				if (id < 200) {
					switch (id) {
					case 113:
						return (float)hs.HousesGroup.Vx;
					case 114:
						return (float)hs.HousesGroup.Asc;
					case 115:
						return (float)hs.HousesGroup.Dsc;
					case 116:
						return (float)hs.HousesGroup.Mc;
					case 117:
						return (float)hs.HousesGroup.Ic;
					default:
						// Ids 101 to 112 read AllHoses[id - 101]; for example, 105 reads index 4.
						// Without exactly 12 entries the result is 0.
						if (id < 113 && hs.AllHoses.Length == 12)
							return (float)hs.AllHoses [id - 101];
						return 0;
					}
				}
				// Ids 201 to 212 pass house entry id - 201 to GetLordValue; ids 213 to 999 fall
				// through to 0.
				if (id < 213 && hs.AllHoses.Length == 12) {
					return eph.GetLordValue (hs.AllHoses [id - 201]);
				}
				return 0;
			}
			// A lot evaluates its own formula, so one lot may be built on another.
			var lot = LotInstance.ListLotInst.FirstOrDefault (s => s.Id == id);
			if (lot != null && lot is LotInstance)
				return (lot as LotInstance).LotInst.GetValue (eph, hs);
			return 0;
		}

		string formula;
		[Ignore]
		public string Formula {
			get {
				// Built once and cached, so ClearFormula must be called after changing the objects
				// or signs.
				if (string.IsNullOrEmpty (formula)) {
					// For example, Znak1 = 2 with Znak2 = 1 gives " A±[B+C]"; the brackets show
					// that Object2 and Object3 combine first.
					if (Znak1 > 1) {
						formula = sp + GetNameById (Object1) + dictZnak [Znak1] + "[" + GetNameById (Object2) + dictZnak [Znak2] + GetNameById (Object3) + "]";
					} else {
						formula = sp + GetNameById (Object1) + dictZnak [Znak1] + GetNameById (Object2) + dictZnak [Znak2] + GetNameById (Object3);
					}
				}
				return formula;
			}
		}
		public void ClearFormula() {
			formula = null;
		}
		string GetNameById(int id) {
			// Ids below 100 or above 1000 take their display name from SkyInstance.ListAllInst.
			if (id < 100 || id > 1000) {
				var inst = SkyInstance.ListAllInst.FirstOrDefault (s => s.Id == id);
				return inst == null ? string.Empty : inst.SkyInstanceName;
			} else {
				if (id < 200) {
					if (id < 113)
						return HomesBase.Hh + (id - 100);
					switch (id) {
					case 113:
						return "Vx";
					case 114:
						return "Asc";
					case 115:
						return "Dsc";
					case 116:
						return "Mc";
					case 117:
						return "Ic";
					default:
						return string.Empty;
					}
				} else {
					return HomesBase.Dr + (id - 200);
				}
			}
		}

		public float GetValue(EphemeridesMidle eph, HomesBase hs) {//float value
			// All three object degrees are resolved first, and each may recurse into another lot.
			var value1 = GetObjectValueById(Object1, eph, hs);
			var value2 = GetObjectValueById(Object2, eph, hs);
			var value3 = GetObjectValueById(Object3, eph, hs);
			float val1, val2, val;
            // In the bracketed case (Znak1 = 2), Object2 and Object3 combine first, and the result
            // is added to Object1 for a day birth and subtracted otherwise.
            if (Znak1 > 1) {
                if (Znak2 > 1) {
                    val2 = eph.DayBirth() ? 
                        StaticAstroData.FromAngleMore360(value2 + value3) : 
                        StaticAstroData.FromAngleLess0(value2 - value3);
                    val1 = eph.DayBirth() ? 
                        value1 + val2 : 
                        value1 - val2;
                } else {
                    // Plus goes through FromAngleMore360 and minus through FromAngleLess0, so the
                    // inner sum or difference is adjusted before use.
                    val2 = (Znak2 > 0) ? 
                        StaticAstroData.FromAngleMore360(value2 + value3) : 
                        StaticAstroData.FromAngleLess0(value2 - value3);
                    val1 = eph.DayBirth() ? 
                        value1 + val2 : 
                        value1 - val2;
                }
            } else {
                // In the unbracketed case, Object1 and Object2 combine first. For example, Znak1 =
                // 1 with Znak2 = 0 yields ToAngle360(FromAngleMore360(value1 + value2) - value3).
                val2 = (Znak1 > 0) ? 
                    StaticAstroData.FromAngleMore360(value1 + value2) : 
                    StaticAstroData.FromAngleLess0(value1 - value2);
                if (Znak2 > 1) {
                    val1 = eph.DayBirth() ? 
                        val2 + value3 : 
                        val2 - value3;
                } else {
                    val1 = (Znak2 > 0) ? 
                        val2 + value3 : 
                        val2 - value3;
                }
            }
            // The last addition or subtraction is not adjusted on its own, so ToAngle360 is
            // applied to it here.
            val = StaticAstroData.ToAngle360(val1);
            return val;
        }
    }
}
