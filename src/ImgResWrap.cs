/*
 * A static lookup tables class, filled once by its static constructor before first use. Two float
 * maps share the same nine integer keys and give a larger and a smaller value for each key. Nine
 * int maps, one per aspect angle named in the field, map the indices 0 to 7 to drawable resource
 * IDs. Key selects among the thickness keys and starts at 32; Size is never assigned here. The
 * fields are readonly, but that only fixes the references: entries can still be added or changed
 * through them.
 */
using System.Collections.Generic;

namespace AstrologicalChartsPro
{
    public static class ImgResWrap
    {
        /// <summary>
        /// For every key, the value in ThicnessBig is at least the one in ThicnessSmall, for
        /// example 4 against 2.5 at key 64.
        /// </summary>
        public static readonly Dictionary<int, float> ThicnessBig = new Dictionary<int, float>();
        public static readonly Dictionary<int, float> ThicnessSmall = new Dictionary<int, float>();
        /// <summary>
        /// Each Asp map uses index 0 for the unsuffixed drawable and 1 to 7 for the resources with
        /// the matching _1 to _7 suffix.
        /// </summary>
        public static readonly Dictionary<int, int> Asp0 = new Dictionary<int, int>();
        public static readonly Dictionary<int, int> Asp30 = new Dictionary<int, int>();
        public static readonly Dictionary<int, int> Asp45 = new Dictionary<int, int>();
        public static readonly Dictionary<int, int> Asp60 = new Dictionary<int, int>();
        public static readonly Dictionary<int, int> Asp90 = new Dictionary<int, int>();
        public static readonly Dictionary<int, int> Asp120 = new Dictionary<int, int>();
        public static readonly Dictionary<int, int> Asp135 = new Dictionary<int, int>();
        public static readonly Dictionary<int, int> Asp150 = new Dictionary<int, int>();
        public static readonly Dictionary<int, int> Asp180 = new Dictionary<int, int>();


        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each key can be added only once per table.
        /// Insertion order, such as 12 after 16, does not affect lookups.
        /// </summary>
        static ImgResWrap()
        {
            // 32 is one of the keys both thickness maps hold, so a lookup by the starting Key
            // finds an entry in each.
            Key = 32;
            // Integer values such as 1 convert implicitly to float, which is why integer and float
            // literals are mixed here.
            ThicnessBig.Add(16, 1);
            ThicnessBig.Add(12, 1);
            ThicnessBig.Add(20, 1.5f);
            ThicnessBig.Add(24, 1.5f);
            ThicnessBig.Add(28, 2);
            ThicnessBig.Add(32, 2);
            ThicnessBig.Add(36, 2);
            ThicnessBig.Add(48, 3);
            ThicnessBig.Add(64, 4);
            // ThicnessSmall repeats ThicnessBig's keys exactly; a key added to one map without the
            // other would be missing in that map.
            ThicnessSmall.Add(16, 1);
            ThicnessSmall.Add(12, 1);
            ThicnessSmall.Add(20, 1.2f);
            ThicnessSmall.Add(24, 1.2f);
            ThicnessSmall.Add(28, 1.6f);
            ThicnessSmall.Add(32, 1.6f);
            ThicnessSmall.Add(36, 1.6f);
            ThicnessSmall.Add(48, 2);
            ThicnessSmall.Add(64, 2.5f);
            // All nine aspect tables follow the same pattern, so adding a variant means one Add
            // per table, each with its own drawable.
            Asp0.Add(0, Resource.Drawable.asp0);
            Asp0.Add(1, Resource.Drawable.asp0_1);
            Asp0.Add(2, Resource.Drawable.asp0_2);
            Asp0.Add(3, Resource.Drawable.asp0_3);
            Asp0.Add(4, Resource.Drawable.asp0_4);
            Asp0.Add(5, Resource.Drawable.asp0_5);
            Asp0.Add(6, Resource.Drawable.asp0_6);
            Asp0.Add(7, Resource.Drawable.asp0_7);
            Asp30.Add(0, Resource.Drawable.asp30);
            Asp30.Add(1, Resource.Drawable.asp30_1);
            Asp30.Add(2, Resource.Drawable.asp30_2);
            Asp30.Add(3, Resource.Drawable.asp30_3);
            Asp30.Add(4, Resource.Drawable.asp30_4);
            Asp30.Add(5, Resource.Drawable.asp30_5);
            Asp30.Add(6, Resource.Drawable.asp30_6);
            Asp30.Add(7, Resource.Drawable.asp30_7);
            Asp45.Add(0, Resource.Drawable.asp45);
            Asp45.Add(1, Resource.Drawable.asp45_1);
            Asp45.Add(2, Resource.Drawable.asp45_2);
            Asp45.Add(3, Resource.Drawable.asp45_3);
            Asp45.Add(4, Resource.Drawable.asp45_4);
            Asp45.Add(5, Resource.Drawable.asp45_5);
            Asp45.Add(6, Resource.Drawable.asp45_6);
            Asp45.Add(7, Resource.Drawable.asp45_7);
            Asp60.Add(0, Resource.Drawable.asp60);
            Asp60.Add(1, Resource.Drawable.asp60_1);
            Asp60.Add(2, Resource.Drawable.asp60_2);
            Asp60.Add(3, Resource.Drawable.asp60_3);
            Asp60.Add(4, Resource.Drawable.asp60_4);
            Asp60.Add(5, Resource.Drawable.asp60_5);
            Asp60.Add(6, Resource.Drawable.asp60_6);
            Asp60.Add(7, Resource.Drawable.asp60_7);
            Asp90.Add(0, Resource.Drawable.asp90);
            Asp90.Add(1, Resource.Drawable.asp90_1);
            Asp90.Add(2, Resource.Drawable.asp90_2);
            Asp90.Add(3, Resource.Drawable.asp90_3);
            Asp90.Add(4, Resource.Drawable.asp90_4);
            Asp90.Add(5, Resource.Drawable.asp90_5);
            Asp90.Add(6, Resource.Drawable.asp90_6);
            Asp90.Add(7, Resource.Drawable.asp90_7);
            Asp120.Add(0, Resource.Drawable.asp120);
            Asp120.Add(1, Resource.Drawable.asp120_1);
            Asp120.Add(2, Resource.Drawable.asp120_2);
            Asp120.Add(3, Resource.Drawable.asp120_3);
            Asp120.Add(4, Resource.Drawable.asp120_4);
            Asp120.Add(5, Resource.Drawable.asp120_5);
            Asp120.Add(6, Resource.Drawable.asp120_6);
            Asp120.Add(7, Resource.Drawable.asp120_7);
            Asp135.Add(0, Resource.Drawable.asp135);
            Asp135.Add(1, Resource.Drawable.asp135_1);
            Asp135.Add(2, Resource.Drawable.asp135_2);
            Asp135.Add(3, Resource.Drawable.asp135_3);
            Asp135.Add(4, Resource.Drawable.asp135_4);
            Asp135.Add(5, Resource.Drawable.asp135_5);
            Asp135.Add(6, Resource.Drawable.asp135_6);
            Asp135.Add(7, Resource.Drawable.asp135_7);
            Asp150.Add(0, Resource.Drawable.asp150);
            Asp150.Add(1, Resource.Drawable.asp150_1);
            Asp150.Add(2, Resource.Drawable.asp150_2);
            Asp150.Add(3, Resource.Drawable.asp150_3);
            Asp150.Add(4, Resource.Drawable.asp150_4);
            Asp150.Add(5, Resource.Drawable.asp150_5);
            Asp150.Add(6, Resource.Drawable.asp150_6);
            Asp150.Add(7, Resource.Drawable.asp150_7);
            Asp180.Add(0, Resource.Drawable.asp180);
            Asp180.Add(1, Resource.Drawable.asp180_1);
            Asp180.Add(2, Resource.Drawable.asp180_2);
            Asp180.Add(3, Resource.Drawable.asp180_3);
            Asp180.Add(4, Resource.Drawable.asp180_4);
            Asp180.Add(5, Resource.Drawable.asp180_5);
            Asp180.Add(6, Resource.Drawable.asp180_6);
            Asp180.Add(7, Resource.Drawable.asp180_7);
        }

        /// <summary>
        /// Key is a settable global shared by every caller, so changing it affects all readers at
        /// once.
        /// </summary>
        public static int Key { get; set; }
        /// <summary>
        /// Size keeps the default 0 until some caller assigns it.
        /// </summary>
        public static int Size { get; set; }
    }
}
