using System.ServiceModel;

namespace KactusDiscovery
{
    // Opens the channel to a service of the Kactus application server; server is its host, with :port where it is not the default.
    public class ServiceWrapper<T>
    {
        private ChannelFactory<T> factory;

        public ServiceWrapper(string server, string service)
        {
            factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + server + "/" + service));
        }

        public T Channel
        {
            // Every read builds a new channel, and over net.tcp a new session, so keep the value
            // rather than reading this per call.
            get { return factory.CreateChannel(); }
        }
    }
}
