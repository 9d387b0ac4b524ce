// Stand-in for the WCF members that SendService, PrcessRelate and the GvdService stand-in use,
// since Mono's named pipes don't work. A one-way call goes to a local pipe named from the
// net.pipe address: the operation's name, then its arguments written by DataContractSerializer.
// ServiceHost reads each call and invokes the operation on its single service instance.
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Threading;

namespace System.ServiceModel
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = false)]
    public sealed class ServiceContractAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class OperationContractAttribute : Attribute
    {
        public bool IsOneWay { get; set; }
    }

    public enum InstanceContextMode
    {
        PerSession,
        PerCall,
        Single,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceBehaviorAttribute : Attribute
    {
        public InstanceContextMode InstanceContextMode { get; set; }
    }

    public enum NetNamedPipeSecurityMode
    {
        None,
        Transport,
    }

    public class NetNamedPipeBinding : Binding
    {
        /// <summary>
        /// The security mode is ignored, so None and Transport open the pipe the same way, unlike
        /// WCF, which applies the mode.
        /// </summary>
        public NetNamedPipeBinding(NetNamedPipeSecurityMode securityMode)
        {
        }

        // net.pipe://host/path gives the pipe "host_path".
        internal static string PipeName(string address)
        {
            Uri uri = new Uri(address);
            return (uri.Host + uri.AbsolutePath).TrimEnd('/').Replace('/', '_');
        }

        internal static DataContractSerializer Serializer(MethodInfo operation)
        {
            return new DataContractSerializer(typeof(object[]), operation.GetParameters().Select(p => p.ParameterType));
        }
    }

    public abstract class ChannelFactory : CommunicationObject, IDisposable
    {
        void IDisposable.Dispose()
        {
            Close();
        }
    }

    public class ChannelFactory<TChannel> : ChannelFactory
    {
        private string address;

        /// <summary>
        /// The binding is ignored and only the address is kept, unlike WCF, where the binding sets
        /// transport and encoding.
        /// </summary>
        public ChannelFactory(Binding binding, string remoteAddress)
        {
            address = remoteAddress;
        }

        public TChannel CreateChannel()
        {
            return (TChannel)new PipeProxy(typeof(TChannel), address).GetTransparentProxy();
        }

        private class PipeProxy : RealProxy
        {
            private string address;

            public PipeProxy(Type contract, string remoteAddress) : base(contract)
            {
                address = remoteAddress;
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                try
                {
                    using (var pipe = new NamedPipeClientStream(".", NetNamedPipeBinding.PipeName(address), PipeDirection.Out))
                    {
                        try
                        {
                            pipe.Connect(1000);
                        }
                        catch (TimeoutException)
                        {
                            throw new EndpointNotFoundException("There was no endpoint listening at " + address + ".");
                        }
                        var buffer = new MemoryStream();
                        new BinaryWriter(buffer).Write(call.MethodName);
                        NetNamedPipeBinding.Serializer((MethodInfo)call.MethodBase).WriteObject(buffer, call.Args);
                        buffer.WriteTo(pipe);
                    }
                }
                catch (Exception e)
                {
                    return new ReturnMessage(e, call);
                }
                // Every call returns at once with a null return value, whether or not the
                // operation is marked IsOneWay, unlike WCF, which waits for a reply on a
                // request-reply operation.
                return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
            }
        }
    }

    public abstract class ServiceHostBase : CommunicationObject, IDisposable
    {
        void IDisposable.Dispose()
        {
            Close();
        }
    }

    public class ServiceHost : ServiceHostBase
    {
        private object instance;
        private Type contract;
        private string address;
        private NamedPipeServerStream pipe;

        /// <summary>
        /// The base addresses are ignored, unlike WCF, where relative endpoint addresses resolve
        /// against them.
        /// </summary>
        public ServiceHost(object singletonInstance, params Uri[] baseAddresses)
        {
            instance = singletonInstance;
        }

        public ServiceEndpoint AddServiceEndpoint(Type implementedContract, Binding binding, string address)
        {
            // A second endpoint replaces the first, so a host listens on one address only, unlike
            // WCF, which keeps every added endpoint.
            contract = implementedContract;
            this.address = address;
            return new ServiceEndpoint();
        }

        protected override void OnOpen()
        {
            new Thread(Listen) { IsBackground = true }.Start();
        }

        protected override void OnClose()
        {
            lock (this)
            {
                if (pipe != null)
                {
                    pipe.Dispose();
                }
            }
        }

        // One call a connection, read to its end, then invoked on the service instance.
        private void Listen()
        {
            while (State == CommunicationState.Opened)
            {
                var buffer = new MemoryStream();
                lock (this)
                {
                    pipe = new NamedPipeServerStream(NetNamedPipeBinding.PipeName(address), PipeDirection.In);
                }
                using (pipe)
                {
                    try
                    {
                        pipe.WaitForConnection();
                        pipe.CopyTo(buffer);
                    }
                    catch (Exception) when (State != CommunicationState.Opened)
                    {
                        return;
                    }
                }
                buffer.Position = 0;
                MethodInfo operation = contract.GetMethod(new BinaryReader(buffer).ReadString());
                object[] args = (object[])NetNamedPipeBinding.Serializer(operation).ReadObject(buffer);
                operation.Invoke(instance, args);
            }
        }
    }

    public enum CommunicationState
    {
        Created,
        Opening,
        Opened,
        Closing,
        Closed,
        Faulted,
    }

    [Serializable]
    public class CommunicationException : SystemException
    {
        public CommunicationException()
        {
        }

        public CommunicationException(string message) : base(message)
        {
        }
    }

    [Serializable]
    public class EndpointNotFoundException : CommunicationException
    {
        public EndpointNotFoundException(string message) : base(message)
        {
        }
    }

    [Serializable]
    // Only caught by PrcessRelate; nothing here throws it.
    public class CommunicationObjectFaultedException : CommunicationException
    {
    }

    [Serializable]
    // Only caught by PrcessRelate; nothing here throws it.
    public class FaultException : CommunicationException
    {
    }
}

namespace System.ServiceModel.Channels
{
    public abstract class Binding
    {
    }

    public abstract class CommunicationObject
    {
        public CommunicationState State { get; private set; }

        public void Open()
        {
            // The state goes straight to Opened, with no Opening step and no check for an earlier
            // Open, unlike WCF, which throws when Open is called twice.
            State = CommunicationState.Opened;
            OnOpen();
        }

        public void Close()
        {
            State = CommunicationState.Closed;
            OnClose();
        }

        protected virtual void OnOpen()
        {
        }

        protected virtual void OnClose()
        {
        }
    }
}

namespace System.ServiceModel.Description
{
    public class ServiceEndpoint
    {
    }
}
