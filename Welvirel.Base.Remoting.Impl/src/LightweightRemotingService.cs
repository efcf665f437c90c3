using System.Collections.Generic;
using System.Threading;
using Welvirel.Base.Remoting.Interfaces;

namespace Welvirel.Base.Remoting.Impl
{
	/// <summary>
	/// Provides lightweight remoting library.
	/// </summary>
	public class LightweightRemotingService : RemotingServiceIfc, DataReceiverIfc
	{
		#region Constructors
		/// <summary>
		/// Constructs a lightweight remoting service.
		/// </summary>
		/// <param name="uiContext">The context where the remote object shall be handled</param>
		public LightweightRemotingService(SynchronizationContext uiContext)
		{
			m_uiContext = uiContext;
			// This lock is a plain Monitor, so readers also exclude each other.
			m_dictionaryLock = new ReaderWriterLock();
            m_receiverDictionary = new Dictionary<int, RemoteObjectIfc>();
			m_uiDictionary = new Dictionary<int, RemoteObjectIfc>();
		}
		#endregion

		#region RemoteService implementation

		/// <summary>
		/// Sends the remote object with the specified identifier through the destination specified by the data sender.
		/// </summary>
		/// <param name="remoteObjectId">Identifier of the remote object</param>
		public void Send(int remoteObjectId)
		{
			RemoteObjectIfc remoteObject;

			if (IsAdded(remoteObjectId, out remoteObject) == true)
			{
                List<byte> dataToSend = new List<byte>();
				Serializer serializer = new Serializer(dataToSend);
                serializer.Push(remoteObject.UniqueId);

                // The id is pushed before OnSend writes its payload, and returning false cancels
                // the send.
                if (remoteObject.OnSend(serializer) == false)
					return;

				// Throws if no DataSender has been set.
				m_dataSender.SendData(dataToSend.ToArray());
			}
		}

		/// <summary>
		/// Adds the remote object using option UserInterface.
		/// </summary>
		/// <param name="remoteObject">Remote object to be added</param>
		public void Add(RemoteObjectIfc remoteObject)
		{
			// Objects added without an option run on the user-interface context.
			Add(remoteObject, ThreadOption.UserInterface);
		}

		/// <summary>
		/// Adds the remote object to the service according to the ThreadingOption.
		/// </summary>
		/// <param name="remoteObject">Remote object to be added</param>
		/// <param name="option">Threading option for the remote object</param>
		public void Add(RemoteObjectIfc remoteObject, ThreadOption option)
		{
			// The check and the insert take the lock separately, so two concurrent Adds with the
			// same id can both pass the check.
			if (IsRemoteObjectAdded(remoteObject.UniqueId) == false)
			{
				m_dictionaryLock.AcquireWriterLock();

				switch(option)
				{
					case ThreadOption.Receiver:
						// Each object goes into exactly one dictionary; an unknown option adds
						// nothing.
						m_receiverDictionary[remoteObject.UniqueId] = remoteObject;
						break;
					case ThreadOption.UserInterface:
						m_uiDictionary[remoteObject.UniqueId] = remoteObject;
						break;
				}	
					
				m_dictionaryLock.ReleaseWriterLock();
			}
		}

		/// <summary>
		/// Removes the remote object.
		/// </summary>
		/// <param name="remoteObject">Remote object to be removed</param>
		public void Remove(RemoteObjectIfc remoteObject)
		{
			if (IsRemoteObjectAdded(remoteObject.UniqueId) == true)
			{
				m_dictionaryLock.AcquireWriterLock();
				
				m_receiverDictionary.Remove(remoteObject.UniqueId);
				m_uiDictionary.Remove(remoteObject.UniqueId);

				m_dictionaryLock.ReleaseWriterLock();
			}
		}

		/// <summary>
		/// Checks whether the remote object has already been added using its identifier.
		/// </summary>
		/// <param name="remoteObjectId">Identifier of the remote object</param>
		/// <returns>True if the remote object is added; otherwise false</returns>
		public bool IsRemoteObjectAdded(int remoteObjectId)
		{
			RemoteObjectIfc remoteObject;

			if (IsAdded(remoteObjectId, out remoteObject))
				return true;
			else
				return false;
		}

		/// <summary>
		/// Gets and sets the DataSender used by RemoteService implementation.
		/// </summary>
		public DataSenderIfc DataSender
		{
			set {
				m_dataSender = value;
			}
			get { 
				return m_dataSender;
			}
		}
		#endregion

		#region DataReceiver implementation
		/// <summary>
		/// Called when data has been received.
		/// </summary>
		/// <param name="receivedBytes">The data received</param>
		public void OnDataReceived(byte[] receivedBytes)
		{
			// Null or empty input is ignored; an id that cannot be read is also dropped.
			if (receivedBytes == null || receivedBytes.Length <= 0)
				return;

			Serializer serializer = new Serializer(new List<byte>(receivedBytes));
			
			int remoteObjectId;
			if (serializer.Pop(out remoteObjectId) == true)
				CallReceive(remoteObjectId, serializer); // Critical section included
		}
		#endregion

		#region Providing threading perspective
		/// <summary>
		/// Calls remote object's OnReceive method.
		/// </summary>
		/// <param name="remoteObjectId">Identifier of the remote object</param>
		/// <param name="serializer">Data received by the remote object</param>
		void CallReceive(int remoteObjectId, Serializer serializer)
		{
			m_dictionaryLock.AcquireReaderLock();

			// The object found is kept in a local, so concurrent receives cannot swap each other's
			// object or data between lookup and call.
			RemoteObjectIfc remoteObject;
			
			// The user-interface dictionary is searched first, so it wins if an id is in both.
			bool uiAdded = m_uiDictionary.TryGetValue(remoteObjectId, out remoteObject);

			bool receiverAdded = false;
			if (uiAdded == false)
			{
				receiverAdded =  m_receiverDictionary.TryGetValue(remoteObjectId, out remoteObject);
			}

			m_dictionaryLock.ReleaseReaderLock();

			// Synchronized the execution to the UI thread
			if (uiAdded == true)
			{
				m_uiContext.Post(state => remoteObject.OnReceive(serializer), null);
				return;
			}
			
			// No synchronization needed, execute on the receiving thread
			if (receiverAdded == true)
			{
				remoteObject.OnReceive(serializer);
				return;
			}
		}

		/// <summary>
		/// Checks whether the remote object with the given identifier has already been
		/// added or not.
		/// </summary>
		/// <param name="remoteId">Identifier of the remote object</param>
		/// <param name="remoteObject">Remote object</param>
		/// <returns>True if the remote object is added; otherwise false</returns>
		bool IsAdded(int remoteId, out RemoteObjectIfc remoteObject)
		{
			m_dictionaryLock.AcquireReaderLock();
			
			if (m_uiDictionary.TryGetValue(remoteId, out remoteObject) == true)
			{
				m_dictionaryLock.ReleaseReaderLock();
				return true;
			}

			if (m_receiverDictionary.TryGetValue(remoteId, out remoteObject) == true)
			{
				m_dictionaryLock.ReleaseReaderLock();
				return true;
			}

			m_dictionaryLock.ReleaseReaderLock();
			return false;
		}
		#endregion
		
        ReaderWriterLock m_dictionaryLock;
        Dictionary<int, RemoteObjectIfc> m_uiDictionary;
		Dictionary<int, RemoteObjectIfc> m_receiverDictionary;
		DataSenderIfc m_dataSender;
		SynchronizationContext m_uiContext;
	}
}
