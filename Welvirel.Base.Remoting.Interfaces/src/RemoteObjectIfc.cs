/*
 * Contract for an object with an id that reads and writes its state through a Serializer.
 */
namespace Welvirel.Base.Remoting.Interfaces
{
    public interface RemoteObjectIfc
    {
        int UniqueId { get; }

        void OnReceive(Serializer serializer);

        bool OnSend(Serializer serializer);
    }
}
