/*
 * Single shared setting object for the vertex. It is created lazily by Instance or eagerly by
 * Init, and both create it only once. Its constructor loads the stored usage value under the key
 * "Vertex".
 */
using Android.App;

namespace AstrologicalChartsPro
{
    public class VertexSetting : ObjectSetting
    {
        private VertexSetting()
        {
            SkyInstanceNameEnum = SkyInstanceNameKey = "Vertex";
            SkyInstanceName = Application.Context.GetString(Resource.String.verShow);
            // Convert.ToInt32 turns a missing (null) setting into 0, and that number is then cast
            // to UsingType.
            int n = System.Convert.ToInt32(SettingsDataContext.Sdc[SkyInstanceNameEnum]);
            // Both charts start from the stored value, and at most one first-chart flag is set, as
            // in LotInstance.
            if ((this.usingType1 = this.usingType0 = (UsingType)n) == UsingType.NoUse)
            {
                noUse0 = true;
            }
            else if (usingType1 == UsingType.UseButNoAsp)
            {
                useButNoAsp0 = true;
            }
            else if (usingType1 == UsingType.UseAndCalcAsp)
            {
                useAndCalcAsp0 = true;
            }
            else if (usingType1 == UsingType.UseAndDrawAsp)
            {
                useAndDrawAsp0 = true;
            }
        }

        public const string Vx = "Vx";

        static VertexSetting instance;
        public static VertexSetting Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new VertexSetting();
                }
                return instance;
            }
        }

        public static void Init()
        {
            if (instance == null)
            {
                instance = new VertexSetting();
            }
        }
    }
}
