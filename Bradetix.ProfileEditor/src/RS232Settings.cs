/*
 * Serial protocol and Ethernet IP mode choices; each ends with a Last sentinel equal to its option
 * count, 5 and 3.
 */
namespace Bradetix.ProfileEditor
{
    public enum RS232ProtocolEnum
    {
        WelvirelProtocolV1,
        TSI4000Protocol,
        Calibration,
        WelvirelProtocolV2,
        PrimaProtocol,

        Last
    }
    public enum EthernetIpModeEnum
    {
        Default,
        Config,
        DHCP,

        Last
    }
}
