/*
 * Holds one row of the FixedStars table: a DateId month key plus one float per star.
 * FixedStarsDataContext loads the rows for two consecutive month keys. For each StarsNames entry
 * it reads, through reflection, the column whose property name equals IdStar. It then blends the
 * two values by the fraction of the month that has passed. The values are handled as angles in
 * degrees, because GetAngleBetween wraps them on a 360 circle and SetStars may subtract DeltaSid
 * from the result. Property names therefore serve both as column names and as star ids.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;
using Android.OS;
using SQLite;
using Android.Service.Wallpaper;

namespace AstrologicalChartsPro
{
    /// <summary>
    /// SQLite maps this type through its public properties. Renaming a property changes the column
    /// it maps to, and StarsNames.Property then finds no match for the old IdStar.
    /// </summary>
    public class FixedStars
    {

        /// <summary>
        /// Month key built as year * 100 + month, so month 7 of year Y is stored as Y*100+7.
        /// SetStars looks the row up by equality and also needs the row for the following month.
        /// </summary>
        public int DateId { get; set; }
        /// <summary>
        /// Each star column holds the degree used at the very start of its month, where the blend
        /// fraction is 0. Values should stay within 0 to 360, since the blend wraps across 0.
        /// </summary>
        public float Agena { get; set; }
        public float Acrux { get; set; }
        public float Aldebaran { get; set; }
        public float Altair { get; set; }
        public float Antares { get; set; }
        public float Arcturus { get; set; }
        public float Achernar { get; set; }
        public float Betelgeuse { get; set; }
        public float Vega { get; set; }
        public float Canopus { get; set; }
        public float Capella { get; set; }
        public float Mimosa { get; set; }
        public float Pollux { get; set; }
        public float Procyon { get; set; }
        public float Regulus { get; set; }
        public float Rigel { get; set; }
        public float Sirius { get; set; }
        public float Spica { get; set; }
        public float Toliman { get; set; }
        public float Fomalhaut { get; set; }
        public float Almaak { get; set; }
        public float Algol { get; set; }
        public float Alioth { get; set; }
        public float Alkaid { get; set; }
        public float Alnilam { get; set; }
        public float Alphard { get; set; }
        public float Alphekka { get; set; }
        public float Alpheratz { get; set; }
        public float Alhena { get; set; }
        public float Bellatrix { get; set; }
        public float Gacrux { get; set; }
        public float Hamal { get; set; }
        public float Deneb { get; set; }
        public float DenebKaitos { get; set; }
        public float Denebola { get; set; }
        public float Dubhe { get; set; }
        public float Castor { get; set; }
        public float Kochab { get; set; }
        public float Markab { get; set; }
        public float Menkalinan { get; set; }
        public float Menkar { get; set; }
        public float Mirak { get; set; }
        public float Mira { get; set; }
        public float Mirach { get; set; }
        public float Mizar { get; set; }
        public float Polaris { get; set; }
        public float Rasalhague { get; set; }
        public float Scheat { get; set; }
        public float Shedir { get; set; }
        public float AlNath { get; set; }
        public float Etamin { get; set; }
        public float Peacock { get; set; }
        public float KausAustralis { get; set; }
        public float Alnitak { get; set; }
        public float Murzim { get; set; }
        public float Adara { get; set; }
        public float Nunki { get; set; }
        public float Shaula { get; set; }
        public float Sargas { get; set; }
        public float Mintaka { get; set; }
        public float Acrab { get; set; }
        public float Algenib { get; set; }
        public float Algorab { get; set; }
        public float Alcyone { get; set; }
        public float Vindemiatrix { get; set; }
        public float Skat { get; set; }
        public float Dabih { get; set; }
        public float DenebAlgedi { get; set; }
        public float DenebElOkab { get; set; }
        public float Dschubba { get; set; }
        public float Zosma { get; set; }
        public float ZubenElgenubi { get; set; }
        public float ZubenEshamali { get; set; }
        public float Zaurak { get; set; }
        public float KausBorealis { get; set; }
        public float Lesath { get; set; }
        public float Rasalgethi { get; set; }
        public float RasElasedAustr { get; set; }
        public float Unukalhai { get; set; }
        public float Phact { get; set; }
        public float Phecda { get; set; }
        public float Scheratan { get; set; }
        public float Markeb { get; set; }
        public float Wasat { get; set; }
        public float AlHecka { get; set; }
        public float Han { get; set; }
        public float Propus { get; set; }
        public float YedPrior { get; set; }
        public float Acumen { get; set; }
        public float Sadalmelik { get; set; }
        public float Sabik { get; set; }
        public float Sadalsuud { get; set; }
        public float DenebAlgenubi { get; set; }
        public float Princeps { get; set; }
        public float Ain { get; set; }
        public float Acubens { get; set; }
        public float AsellusAustralis { get; set; }
        public float AsellusBorealis { get; set; }
        public float BatenKaitos { get; set; }
        /// <summary>
        /// Like the other columns, this one is read only if some StarsNames row carries exactly
        /// this IdStar; a column with no matching row is loaded but never used.
        /// </summary>
        public float GiediSecunda { get; set; }





    }
}
