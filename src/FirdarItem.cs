/*
 * Holds one firdar entry: the ruling object, a start date, a display form of that date and whether
 * it is a main entry (the default) or not.
 */
using System;

namespace AstrologicalChartsPro
{
    public class FirdarItem
    {
        DateTime dateStart;
        public FirdarItem(SkyInstance planet, DateTime date, bool main = true) 
        {
            Planet = planet;
            dateStart = date;
            IsMain = main;
        }
        
        public DateTime DateStart {  get { return  dateStart; } }
        public SkyInstance Planet { get; private set; }
        public string DateString
        {
            get { return StaticAstroData.ToStringOptimal(dateStart); }
        }
        public bool IsMain { get; private set; }

        /// <summary>
        /// Moves the start earlier by the given number of days; a negative value moves it later.
        /// </summary>
        public void ChangeDate(double days)
        {
            dateStart = dateStart.AddDays(-days);
        }
    }
}
