/*
 * Names sixteen measurement categories for formulas; None is zero and so the default, and Other is
 * last at fifteen.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum FormulaType
    {
        None,
        Area,
        TransferRate,
        DigitalStorage,
        Energy,
        Frequency,
        FuelEconomy,
        Length,
        Mass,
        PlaneAngle,
        Pressure,
        Speed,
        Temperature,
        Time,
        Volume,
        Other
    }
}
