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

        public int DensityDpi => (int)(Density * 160);

        public float Xdpi { get; set; }

        public float Ydpi { get; set; }
    }

    public interface IAttributeSet : IJavaObject
    {
    }

    public class SparseBooleanArray : Java.Lang.Object
    {
        readonly SortedDictionary<int, bool> values = new SortedDictionary<int, bool>();
        readonly List<int> keys = new List<int>();

        public int Size() => values.Count;

        public int KeyAt(int index) => keys[index];

        public bool ValueAt(int index) => values[keys[index]];

        public bool Get(int key) => values.TryGetValue(key, out bool v) && v;

        public void Put(int key, bool value)
        {
            values[key] = value;
            Sync();
        }

        public void Delete(int key)
        {
            values.Remove(key);
            Sync();
        }

        public void Clear()
        {
            values.Clear();
            Sync();
        }

        void Sync()
        {
            keys.Clear();
            keys.AddRange(values.Keys);
        }
    }

    public enum ComplexUnitType
    {
        Dip = 1,
        Sp = 2
    }
}
