using System.ComponentModel;

namespace SmartPlatform.BaseLibrary
{
    /// <summary>
    /// Implicit values alternate decimal and binary units; inserting a member shifts every later
    /// value.
    /// </summary>
    public enum FormulaStorageType
    {
        Bit,

        /// <summary>
        /// Kb	(1000 bits or 10^3).
        /// </summary>
        [Description("Kilobit")]
        Kb,

        /// <summary>
        /// Kibit	(1024 bits or 2^10).
        /// </summary>
        Kibibit,

        /// <summary>
        /// Mb	(1000^2 bits or 10^6)
        /// </summary>
        [Description("Megabit")]
        Mb,

        /// <summary>
        /// Mibit	(1024^2 bits or 2^20)
        /// </summary>
        Mebibit,

        /// <summary>
        /// Gb	(1000^3 bits or 10^9)
        /// </summary>
        [Description("Gigabit")]
        Gb,

        /// <summary>
        /// Gibit	(1024^3 bits or 2^30)
        /// </summary>
        Gibibit,

        /// <summary>
        /// Tb	(1000^4 bits, or 10^12)
        /// </summary>
        [Description("Terabit")]
        Tb,

        /// <summary>
        /// Tibit	(1024^4 bits, or 2^40)
        /// </summary>
        Tebibit,

        /// <summary>
        /// Pb	1000^5 bits, or 10^15
        /// </summary>
        Petabit,

        /// <summary>
        /// Pibit	(1024^5 bits, or 2^50)
        /// </summary>
        Pebibit,

        /// <summary>
        /// 1 byte is equal to 8 bits. "B" is commonly used as the abbreviation for byte.
        /// For example, 1 MB = 8 Mb.
        /// </summary>
        Byte,

        /// <summary>
        /// KB	(1000 bytes or 10^3)
        /// </summary>
        [Description("Kilobyte")]
        KB,

        /// <summary>
        /// KiB	(1024 bytes or 2^10)
        /// </summary>
        Kibibyte,

        /// <summary>
        /// MB	(1000^2 bytes, or 10^6)
        /// </summary>
        [Description("Megabyte")]
        MB,

        /// <summary>
        /// MiB	(1024^2 bytes, or 2^20)
        /// </summary>
        Mebibyte,

        /// <summary>
        /// GB	(1000^3 bytes or 10^9)
        /// </summary>
        [Description("Gigabyte")]
        GB,

        /// <summary>
        /// GiB	(1024^3 bytes or 2^30)
        /// </summary>
        Gibibyte,

        /// <summary>
        /// TB	(1000^4 bytes or 10^12)
        /// </summary>
        [Description("Terabyte")]
        TB,

        /// <summary>
        /// TiB	(1024^4 bytes or 2^40)
        /// </summary>
        Tebibyte,

        /// <summary>
        /// PB	(1000^5 bytes or 10^15)
        /// </summary>
        Petabyte,

        /// <summary>
        /// PiB	(1024^5 bytes or 2^50)
        /// </summary>
        Pebibyte
    }
}
