/*
 * Defines the one-way WCF contract that delivers SendObject messages, and a single-instance
 * service that passes each received object to the SendEvent delegate, dropping it when none is
 * set.
 */
using Days.LrdConstant;
using System;
using System.Linq;
using System.ServiceModel;

namespace Days.LrdUtility
{
    [ServiceContract]
    public interface IDaysService
    {
        [OperationContract(IsOneWay = true)]
        void Send(SendObject obj);
    }

   
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class SendService : IDaysService
    {
        public delegate void EventHandle(SendObject obj);
        public SendService.EventHandle SendEvent = null;

        //サービス
        public void Send(SendObject obj)
        {
           if( SendEvent != null)
            {
                SendEvent(obj);
            }
        }
    }
}
