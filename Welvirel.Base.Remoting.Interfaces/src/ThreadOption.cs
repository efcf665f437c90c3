/*
 * Thread choices that RemotingServiceIfc.Add accepts when adding a remote object.
 */
namespace Welvirel.Base.Remoting.Interfaces
{
    public enum ThreadOption
    {
        Receiver,
        UserInterface
    }
}
