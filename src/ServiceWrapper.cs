using System.ServiceModel;
namespace KactusDiscovery
{
    /// <summary>
    /// Builds the endpoint net.tcp://valueA/valueB (valueA is the server's host:port, valueB the
    /// service's path) and hands out a channel for it. The contract requires a session, so the
    /// binding is NetTcpBinding, without Windows transport security.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress address = new EndpointAddress("net.tcp://" + valueA + "/" + valueB);
            Channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }
    }
}
