/*
 * Selector values passed to ARMClass.GetARMData to pick which stored item the lock returns. The
 * numbers are explicit and not in declaration order, so each member must keep its value.
 */
namespace ARM
{
    [System.Runtime.InteropServices.GuidAttribute("2D958756-857E-4548-8FB6-B230AE7D69AC")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute("4faed423-517e-41ad-a29b-d8c2af520505", "ARM.IWhichData")]
    public enum IWhichData
    {
        SPECIAL_ID = 202,
        SERIAL_NUM = 201,
        DATA_PARTITION = 204,
        PRODUCT_NAME = 205,
        PRODUCT_VERSION = 206,
        DESCRIPTION = 208,
        STRING_VAL1 = 213,
        STRING_VAL2 = 214,
        INT_VAL1 = 209,
        INT_VAL2 = 210,
        INT_VAL3 = 211,
        INT_VAL4 = 212,
        NT_USER = 215
    }
}
