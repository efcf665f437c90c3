/*
 * Declares the outlet through which a caller hands off bytes to send.
 */
namespace Welvirel.Base.Remoting.Interfaces
{
    public interface DataSenderIfc
    {
        void SendData(byte[] sendData);
    }
}
