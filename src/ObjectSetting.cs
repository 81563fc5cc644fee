/*
 * Holds one sky object's usage level for two charts, each a UsingType mirrored by four flags.
 * Setting a flag to true sets the matching SettingValue, and that setter saves the integer through
 * SettingsDataContext.SetInt. The first chart is saved under SkyInstanceNameEnum and the second
 * under SkyInstanceNameKey. SetRadix2Settings builds that key and loads the second level from
 * SettingsDataContext.Sdc, so the second-chart members rely on it having run. The IsUse and
 * IsFullUse properties compare the stored levels against the UsingType order.
 */
using SQLite;
using System;

namespace AstrologicalChartsPro
{
    public class ObjectSetting : Java.Lang.Object
    {
        #region Fields
        protected UsingType usingType0, usingType1;
        protected bool noUse0, useButNoAsp0, useAndCalcAsp0, useAndDrawAsp0;
        protected bool noUse1, useButNoAsp1, useAndCalcAsp1, useAndDrawAsp1;
        #endregion
        #region Properties
        public string SkyInstanceNameEnum { get; protected set; }
        public string SkyInstanceNameKey { get; protected set; }
        public string SkyInstanceName { get; protected set; }

        public int ResourceId { get; protected set; }
        public int ResourceId0 { get; protected set; }
        public int ResourceId2 { get; protected set; }

        public int FirdarLength { get; set; }

        public bool NoUse0
        {
            get { return noUse0; }
            // Only assigning true changes the level and saves it; assigning false updates this
            // flag field alone.
            set
            {
                noUse0 = value;
                if (noUse0)
                    SettingValue0 = UsingType.NoUse;
            }
        }
        public bool UseButNoAsp0
        {
            get { return useButNoAsp0; }
            set
            {
                useButNoAsp0 = value;
                if (useButNoAsp0)
                    SettingValue0 = UsingType.UseButNoAsp;
            }
        }
        public bool UseAndCalcAsp0
        {
            get { return useAndCalcAsp0; }
            set
            {
                useAndCalcAsp0 = value;
                if (useAndCalcAsp0)
                    SettingValue0 = UsingType.UseAndCalcAsp;
            }
        }
        public bool UseAndDrawAsp0
        {
            get { return useAndDrawAsp0; }
            set
            {
                useAndDrawAsp0 = value;
                if (useAndDrawAsp0)
                    SettingValue0 = UsingType.UseAndDrawAsp;
            }
        }
        public virtual UsingType SettingValue0
        {
            get
            {
                return usingType0;
            }
            set
            {
                usingType0 = value;
                // The level is stored as its integer value, keyed by SkyInstanceNameEnum.
                int valint = (int)usingType0;
                SettingsDataContext.SetInt(SkyInstanceNameEnum, valint);
                // Chart types 0, 2 and 14 share one setting for both charts, so the second mirrors
                // the first in memory without being saved.
                if (StaticAstroData.SecondChartFollowsFirst)
                    usingType1 = usingType0;
            }
        }
        public bool NoUse1
        {
            get { return noUse1; }
            set
            {
                noUse1 = value;
                if (noUse1)
                    SettingValue1 = UsingType.NoUse;
            }
        }
        public bool UseButNoAsp1
        {
            get { return useButNoAsp1; }
            set
            {
                useButNoAsp1 = value;
                if (useButNoAsp1)
                    SettingValue1 = UsingType.UseButNoAsp;
            }
        }
        public bool UseAndCalcAsp1
        {
            get { return useAndCalcAsp1; }
            set
            {
                useAndCalcAsp1 = value;
                if (useAndCalcAsp1)
                    SettingValue1 = UsingType.UseAndCalcAsp;
            }
        }
        public bool UseAndDrawAsp1
        {
            get { return useAndDrawAsp1; }
            set
            {
                useAndDrawAsp1 = value;
                if (useAndDrawAsp1)
                    SettingValue1 = UsingType.UseAndDrawAsp;
            }
        }
        public virtual UsingType SettingValue1
        {
            get
            {
                return usingType1;
            }
            set
            {
                usingType1 = value;
                int valint = (int)usingType1;
                // Saved under SkyInstanceNameKey, which SetRadix2Settings builds.
                SettingsDataContext.SetInt(SkyInstanceNameKey, valint);
            }
        }
        /// <summary>
        /// Fixed id 113 here; subclasses may override it.
        /// </summary>
        public virtual int Id { get { return 113; } }
        public bool IsUse0 { get => usingType0 != UsingType.NoUse; }
        /// <summary>
        /// Relies on the UsingType order: any level above UseButNoAsp counts as full use, such as
        /// UseAndCalcAsp and UseAndDrawAsp.
        /// </summary>
        public bool IsFullUse0 { get => usingType0 > UsingType.UseButNoAsp; }
        public bool IsFullUseDraw0 { get => usingType0 == UsingType.UseAndDrawAsp; }

        public bool IsUse1 { get => usingType1 != UsingType.NoUse; }
        public bool IsFullUse1 { get => usingType1 > UsingType.UseButNoAsp; }
        public bool IsFullUseDraw1 { get => usingType1 == UsingType.UseAndDrawAsp; }
        #endregion
        #region Methods
        public virtual void SetRadix2Settings(int n)
        {
            // For any n other than 2 the key is the enum name with n appended, so n = 3 gives
            // "<name>3". The stored level is written straight to the fields, so nothing is saved
            // back. With n = 2 the second chart takes the first chart's level and the flags stay
            // as they were.
            if (n != 2)
            {
                SkyInstanceNameKey = SkyInstanceNameEnum + n.ToString();
                usingType1 = (UsingType)Convert.ToInt32(SettingsDataContext.Sdc[SkyInstanceNameKey]);
                noUse1 = usingType1 == UsingType.NoUse;
                useButNoAsp1 = usingType1 == UsingType.UseButNoAsp;
                useAndCalcAsp1 = usingType1 == UsingType.UseAndCalcAsp;
                useAndDrawAsp1 = usingType1 == UsingType.UseAndDrawAsp;
            }
            else
                usingType1 = usingType0;
        }
        public int GetResourceId()
        {
            // Dark mode selects the alternate icon ResourceId0; otherwise ResourceId is used.
            if (StaticAstroData.IsDarkMode)
                return ResourceId0;
            return ResourceId;
        }
        #endregion
    }
}
