using System.ServiceModel;

namespace KactusDiscovery
{
    // Opens the channel to a service of the Kactus application server:
    // valueA is the server's host (with :port where it is not the default), valueB the service's name.
    public class ServiceWrapper<T>
    {
        private ChannelFactory<T> factory;

        public ServiceWrapper(string valueA, string valueB)
        {
            factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
        }

        public T Channel
        {
            get { return factory.CreateChannel(); }
        }
    }
}
