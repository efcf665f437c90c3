/*
 * Base class for remote objects that fixes the id at construction. OnReceive forwards to
 * Deserialize and OnSend forwards to Serialize, both of which subclasses implement. OnSend can be
 * overridden and returns Serialize's success flag.
 */
namespace Welvirel.Base.Remoting.Interfaces
{
    public abstract class RemoteObjectAbs : RemoteObjectIfc
    {
        public int UniqueId { get; private set; }

        protected abstract bool Serialize(Serializer serializer);
        protected abstract void Deserialize(Serializer serializer);

        public RemoteObjectAbs(int uniqueId)
        {
            UniqueId = uniqueId;
        }

        public void OnReceive(Serializer serializer)
        {
            Deserialize(serializer);
        }

        public virtual bool OnSend(Serializer serializer)
        {
            return Serialize(serializer);
        }
    }
}
