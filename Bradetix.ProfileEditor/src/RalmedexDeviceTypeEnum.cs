/*
 * Explicitly numbered device types: Invalid is 0, cdt_Last one past the highest.
 */
namespace Bradetix.ProfileEditor
{
    public enum RalmedexDeviceTypeEnum
    {
        Invalid        = 0,
        Telvarel_H4    = 1,
        Fluke_VT305    = 2,

        cdt_Last       = 3
    }   
}
