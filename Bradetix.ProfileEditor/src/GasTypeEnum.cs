/*
 * Selectable gas types, numbered from zero; Last equals 11, the count of real entries.
 */
namespace Bradetix.ProfileEditor
{
    public enum GasTypeEnum
    {
        Air,
        AirO2xMan,
        AirO2xAut,
        N2OxO2xMan,
        N2OxO2xAut,
        Heliox,
        HeO2xMan,
        HeO2xAut,
        N2,
        CO2,
        Custom,

        Last
    }

}
