// Stand-in for the product's background service, GvdService.exe, which isn't here. It hosts the
// library's SendService for this user on the address that PrcessRelate sends to, and ends when it
// receives LrdMessage.ShutDown.
using System;
using System.ServiceModel;
using System.Threading;
using Days.LrdConstant;
using Days.LrdUtility;

namespace GvdService
{
    public static class Program
    {
        public static void Main()
        {
            var shutDown = new ManualResetEvent(false);
            var service = new SendService();
            service.SendEvent = obj =>
            {
                if (obj.Command == LrdMessage.ShutDown)
                {
                    shutDown.Set();
                }
            };
            var host = new ServiceHost(service);
            host.AddServiceEndpoint(typeof(IDaysService), new NetNamedPipeBinding(NetNamedPipeSecurityMode.None),
                "net.pipe://daysservice/sendmessage-" + Environment.UserName);
            host.Open();
            shutDown.WaitOne();
            host.Close();
        }
    }
}
