namespace KactusDiscovery
{
    using System.ServiceModel;

    /// <summary>
    /// Opens a WCF channel of contract T to the application server over net.tcp, with no security.
    /// </summary>
    public class ServiceWrapper<T>
    {
        private T channel;

        /// <summary>
        /// servidor is the host and port, such as 127.0.0.1:8523, and servicio the service's name;
        /// the channel goes to net.tcp://servidor/servicio.
        /// </summary>
        public ServiceWrapper(string servidor, string servicio)
        {
            NetTcpBinding vBinding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress vDireccion = new EndpointAddress("net.tcp://" + servidor + "/" + servicio);
            ChannelFactory<T> vFabrica = new ChannelFactory<T>(vBinding, vDireccion);
            channel = vFabrica.CreateChannel();
            // The factory serves only this channel, so it is released when the channel closes.
            ((ICommunicationObject)channel).Closed += delegate { vFabrica.Abort(); };
        }

        /// <summary>
        /// The channel built by the constructor.
        /// </summary>
        public T Channel
        {
            get { return channel; }
        }
    }
}
