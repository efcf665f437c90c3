// Stand-in for the Silverlight runtime's socket policy switch: Silverlight asks the host for a
// socket access policy before it connects; .NET has no such check, so there is nothing to do.
namespace System.Net.Sockets
{
    public enum SocketClientAccessPolicyProtocol
    {
        Tcp
    }

    public static class SocketAsyncEventArgsPolicy
    {
        extension(SocketAsyncEventArgs args)
        {
            public SocketClientAccessPolicyProtocol SocketClientAccessPolicyProtocol
            {
                get { return SocketClientAccessPolicyProtocol.Tcp; }
                set { }
            }
        }
    }
}
