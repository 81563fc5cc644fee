/*
 * Enumerations describing chart inputs and results: part of the day, house system, the set of
 * computed bodies, time step units, quality, how a planet is used, zodiac sign and the timing of
 * an aspect.
 */
namespace AstrologicalChartsPro
{
    public enum DayState //День нативности        
    {
        SunRice = 0,
        SunSet = 1,
        MidleDay = 2,
    }

    //Выбор системы домов
    public enum HouseSystem
    {
        Placidusa = 0,
        Koxa = 1,
        EqualMc = 2,
        EqualAsc = 3,
        Regiomontanusa = 4,
        WholeSign = 5,
        Porphiriy = 6,
        Campanusa = 7,
        Topocentric = 8,
        Meridian = 9,
        Morinus = 10,
    }

    /// <summary>
    /// Планеты, которые считаются
    /// </summary>
    public enum Planet
    {
        /// <summary>
        /// Earth sits at -1, outside the 0 to 42 range used by every other body, so it cannot
        /// collide with those values; the comment marks it for heliocentric use.
        /// </summary>
        Earth = -1, //Это если надо гелиоцентрика        
        Sun = 0,
        Moon = 1,
        Mercury = 2,
        Venus = 3,
        Mars = 4,
        Jupiter = 5,
        Saturn = 6,
        Uranus = 7,
        Neptune = 8,
        Pluto = 9,
        Cerera = 10,
        Pallada = 11,
        Junona = 12,
        Vesta = 13,
        Hiron = 14,
        Fall = 15,
        Lilit = 16,
        NodeUpTrue = 17,
        NodeDownTrue = 18,
        Selena = 19,
        WhiteMoon = 20,
        Kupidon = 21,
        Gades = 22,
        Zevs = 23,
        Kronos = 24,
        Apollon = 25,
        Admetos = 26,
        Vulkan = 27,
        Poseidon = 28,
        Prozerpina = 29,
        NodeUpMidle = 30,
        NodeDownMidle = 31,
        Irida = 32,
        Priap = 33,
        Razi = 34,
        Haurang = 35,
        Vanand = 36,
        Vakshia = 37,
        Rapitvina = 38,
        Druge = 39,
        Tishtar = 40,
        Aza = 41,
        GrebAll = 42,
    }

    /// <summary>
    /// Интервал в один час
    /// </summary>
    public enum Interval
    {
        /// <summary>
        /// The units run from 0 to 5, smallest to largest, with no gaps.
        /// </summary>
        Minute = 0,
        Hour = 1,
        Day = 2,
        Week = 3,
        Month = 4,
        Year = 5,
    }

    /// <summary>
    /// Квалитет
    /// </summary>
    public enum Quality
    {
        Cardinal = 0,
        Fixed = 1,
        Mutable = 2,
    }

    /// <summary>
    /// Тип использования планеты
    /// </summary>
    public enum UsingType
    {
        /// <summary>
        /// The four usage levels run from 0 to 3 with no gaps.
        /// </summary>
        NoUse = 0,
        UseButNoAsp = 1,
        UseAndCalcAsp = 2,
        UseAndDrawAsp = 3,
    }

    /// <summary>
    /// Знак зодиака
    /// </summary>
    public enum Zod
    {
        /// <summary>
        /// The signs run from 0 to 11 in zodiac order, for example Leo is 4.
        /// </summary>
        Ari = 0,
        Tau = 1,
        Gem = 2,
        Cnc = 3,
        Leo = 4,
        Vir = 5,
        Lib = 6,
        Sco = 7,
        Sgr = 8,
        Cap = 9,
        Aqr = 10,
        Psc = 11,
        /// <summary>
        /// No is -1, outside 0 to 11, so it cannot be mistaken for a real sign.
        /// </summary>
        No = -1,
    }

    /// <summary>
    /// Расчет про прошлое или расчет для указанной даты
    /// </summary>
    public enum AspectTime
    {
        WillBe = 62,
        Unknown = 32,
        WasBefore = 60
    }
}
