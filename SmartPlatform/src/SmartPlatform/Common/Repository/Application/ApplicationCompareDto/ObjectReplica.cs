/*
 * Plain value records describing an application's object categories, parameters, icons and start
 * configuration, with no behavior of their own. Being records, two instances are equal when every
 * property value matches.
 */
using System;
using KellermanSoftware.CompareNetObjects;

namespace SmartPlatform.Common.Repository.Application.ApplicationCompareDto
{
    /// <summary>
    /// Представляет категории
    /// </summary>
    public record ObjectCategoryDto
    {
        /// <summary>
        /// Properties are settable, so changing one after the instance is placed in a hash set or
        /// used as a dictionary key changes its hash code and the lookup can miss it.
        /// </summary>
        public Int32? CategoryStatus { get; set; }
        public String CategoryCode { get; set; }
        public String CategoryName { get; set; }
        public String CategoryTitle { get; set; }
        /// <summary>
        /// The order is held as text, so an ordinal string sort puts "10" before "9".
        /// </summary>
        public String CategoryOrder { get; set; }
        public Int32? ObjectCategoryId { get; set; }
        /// <summary>
        /// Record equality includes this date, so otherwise identical categories with different
        /// update dates compare unequal.
        /// </summary>
        public DateTime? UpdateDate { get; set; }
    }

    /// <summary>
    /// Представляет параметры
    /// </summary>
    public record ParameterDto
    {
        public Int32? ApplicationParameterId { get; set; }
        public String ParameterCode { get; set; }
        public String ParameterName { get; set; }
        public String ParameterValue { get; set; }
        public FieldType? ParameterType { get; set; }
    }

    /// <summary>
    /// Представляет иконки
    /// </summary>
    public record IconDto
    {
        public Int32? ApplicationIconId { get; set; }
        public String IconCode { get; set; }
        public String IconSource { get; set; }
        public String IconSize { get; set; }
        public String IconType { get; set; }
    }
	
    /// <summary>
    /// Представляет конфигурации
    /// </summary>
    public record StartDto
	{
        /// <summary>
        /// Unlike the other records, these numbers and flags are non-nullable, so an unset value
        /// reads as 0 or false and cannot be told apart from an explicit zero or false.
        /// </summary>
        public Int32 ApplicationStartId { get; set; }
        public String StartCode { get; set; }
        public String StartLogin { get; set; }
        public Boolean StartKeyActive { get; set; }
        public Int32 StartKeyTime { get; set; }
        public Int32 StartProgram { get; set; }
        public Int32 StartAppProgram { get; set; }
        public String StartProgramPage { get; set; }
        public String StartAppProgramPage { get; set; }
        public Int32 StartBusiness { get; set; }
        public Int32 StartAppBusiness { get; set; }
        public String StartBusinessPage { get; set; }
        public String StartAppBusinessPage { get; set; }
        public String StartService { get; set; }
        public String StartBegin { get; set; }
        public String StartSecurity { get; set; }
        public String StartNotification { get; set; }
        public String ClassCode { get; set; }
	}
}
