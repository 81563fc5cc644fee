/*
 * Enumerations and small interfaces shared by chart code: aspect angles, elements and house
 * positions, plus contracts for an index range, receiving a time of day and returning id–title
 * pairs.
 */
namespace AstrologicalChartsPro
{
    /// <summary>
    /// Угол аспекта
    /// </summary>
    public enum AspectType
    {
        /// <summary>
        /// The numbers do not follow the angles; each member keeps its explicit value, for example
        /// Asp0 is 0 and Asp30 is 7.
        /// </summary>
        Asp180 = 1,
        Asp90 = 2,
        Asp60 = 3,
        Asp0 = 0,
        Asp120 = 4,
        Asp30 = 7,
        Asp150 = 8,
        Asp45 = 5,
        Asp135 = 6,
        Asp40 = 9,
        Asp160 = 10,
        Asp80 = 11,
        Asp100 = 12,
        Asp20 = 13,
        Asp72 = 14,
        Asp144 = 15,
        Asp36 = 16,
        Asp108 = 17,
        Asp102 = 18,
        Asp51 = 19,
        Antis = 20,
        ContrAntis = 21,
    }

    /// <summary>
    /// Стихия
    /// </summary>
    public enum Element
    {
        Fire = 0,
        Earth = 1,
        Air = 2,
        Water = 3,
    }
    
    #region" Параметры обработки планет для расчетов "

    /// <summary>
    /// Порядок дома
    /// </summary>
    public enum House
    {
        /// <summary>
        /// Each angle takes its house number, for example Asc 1, Ic 4, Dsc 7 and Mc 10. Vx takes 0.
        /// </summary>
        Vx = 0,
        Asc = 1,
        Dsc = 7,
        Mc = 10,
        Ic = 4,
        IIhome = 2,
        IIIhome = 3,
        Vhome = 5,
        VIhome = 6,
        VIIIhome = 8,
        IXhome = 9,
        XIhome = 11,
        XIIhome = 12,
    }

    #endregion

    #region" Интерфейсы "

    public interface IndexFromTo
    {
        int IndexFrom { get; set; }
        int IndexTo { get; set; }
    }

    public interface ISetTime
    {
        /// <summary>
        /// TimePickerDialogFragment calls this with the time of day picked by the user.
        /// </summary>
        void SetTime(System.TimeSpan ts);
    }

    public interface IGetIdsList
    {
        System.Collections.Generic.List<IdTitle> GetIdsList();
    }

    #endregion
}
