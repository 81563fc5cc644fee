/*
 * Describes one star row from the StarsNames table: its id, a Velich number, names in two
 * languages and the Value that SetStars writes. Derived strings and the reflected property are
 * computed on first use and cached.
 */
using System.Reflection;
using System.Security.Cryptography;

namespace AstrologicalChartsPro
{
    public class StarsNames
    {
        static string one = "¹";
        static string two = "²";
        static string thr = "³";
        static string zap = ",";

        PropertyInfo property;
        public string IdStar { get; set; }
        public int Velich { get; set; }
        public float Value { get; set; }

        /// <summary>
        /// IdStar must match a FixedStars property name exactly. The lookup runs once and is
        /// cached, and an id with no match yields null.
        /// </summary>
        public PropertyInfo Property { get { if (property == null) { property = typeof(FixedStars).GetRuntimeProperty(IdStar); } return property; } }
        string nameShow;
        public string NameShow
        {
            get
            {
                if (string.IsNullOrEmpty(nameShow))
                {
                    // Velich 1 to 3 appends a superscript digit, so Sirius with Velich 2 shows as
                    // "Sirius²"; any other value shows the plain name. The result is cached, so a
                    // later language switch does not change it.
                    switch (Velich)
                    {
                        case 1: nameShow = Name + one; break;
                        case 2: nameShow = Name + two; break;
                        case 3: nameShow = Name + thr; break;
                        default: nameShow = Name; break;
                    }
                }

                return nameShow;
            }
        }
        public string Name
        {
            get { return NamedInstance.IsRus ? NameRus : NameEng; }
            // Setting Name overwrites both language names with the same text.
            set { NameRus = NameEng = value; }
        }

        public string NameEng { get; set; }
        public string NameRus { get; set; }

        string keyId;
        /// <summary>
        /// Wraps the id in commas, so Vega gives ",Vega,".
        /// </summary>
        public string KeyId { get { if (string.IsNullOrEmpty(keyId)) { keyId = zap + IdStar + zap; } return keyId; } }

    }
}
