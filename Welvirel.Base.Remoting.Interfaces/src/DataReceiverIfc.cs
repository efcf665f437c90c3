/*
 * Declares the callback that is handed each block of received bytes.
 */
namespace Welvirel.Base.Remoting.Interfaces
{
    public interface DataReceiverIfc
    {
        void OnDataReceived(byte[] receivedBytes);
    }
}
