// Stand-in for Android: the Android.Util types that the app uses.
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; }

        public int HeightPixels { get; set; }

        public float Density { get; set; }

        /// <summary>
        /// Derived from Density here, so 2.625 gives 420, while on Android it is a separate field.
        /// </summary>
        public int DensityDpi => (int)(Density * 160);

        public float Xdpi { get; set; }

        public float Ydpi { get; set; }
    }

    public interface IAttributeSet : IJavaObject
    {
    }

    public class SparseBooleanArray : Java.Lang.Object
    {
        readonly SortedList<int, bool> values = new SortedList<int, bool>();

        public int Size() => values.Count;

        public int KeyAt(int index) => values.Keys[index];

        public bool ValueAt(int index) => values.Values[index];

        public bool Get(int key) => values.TryGetValue(key, out bool v) && v;

        public void Put(int key, bool value) => values[key] = value;

        public void Delete(int key) => values.Remove(key);

        public void Clear() => values.Clear();
    }

    public enum ComplexUnitType
    {
        Dip = 1,
        Sp = 2
    }
}
