using System.ServiceModel;
namespace KactusDiscovery
{
    /// <summary>
    /// Builds the endpoint net.tcp://server/servicePath (server is the app server's host:port) and
    /// hands out a channel for it. The contract requires a session, so the
    /// binding is NetTcpBinding, without Windows transport security.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string server, string servicePath)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress address = new EndpointAddress("net.tcp://" + server + "/" + servicePath);
            Channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }
    }
}
