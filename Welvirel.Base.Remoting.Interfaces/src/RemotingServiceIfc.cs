/*
 * Contract for a service that adds, removes and looks up remote objects by id, sends one by id,
 * and also receives bytes as a DataReceiverIfc.
 */
namespace Welvirel.Base.Remoting.Interfaces
{
    public interface RemotingServiceIfc : DataReceiverIfc
    {
        void Send(int remoteObjectId);

        void Add(RemoteObjectIfc remoteObject);
        void Add(RemoteObjectIfc remoteObject, ThreadOption option);

        void Remove(RemoteObjectIfc remoteObject);

        bool IsRemoteObjectAdded(int remoteObjectId);

        DataSenderIfc DataSender { get; set; }
    }
}
