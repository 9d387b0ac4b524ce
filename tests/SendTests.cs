/*
 * Tests that SendObject splits a list of ids into batches sized by its SendData, and that
 * SendService passes a sent object to SendEvent.
 */
using System.Linq;
using Days.LrdConstant;
using Days.LrdUtility;
using Xunit;

namespace Days.LrdUtility.Tests
{
    public class SendTests
    {
        [Fact]
        public void CheckSendSizeSplitsUnder16K()
        {
            var obj = new SendObject();
            var list = Enumerable.Range(0, 100).Select(i => (ulong)i).ToList();
            int num, each;

            obj.CheckSendSize(list, out num, out each);
            Assert.Equal(1, num);
            Assert.Equal(100, each);

            // A 40000-character payload forces three batches of 34 ids, and 3 × 34 = 102 slots
            // cover all 100 ids.
            obj.SendData = new string('x', 40000);
            obj.CheckSendSize(list, out num, out each);
            Assert.Equal(3, num);
            Assert.Equal(34, each);
        }

        [Fact]
        public void SendReachesSendEvent()
        {
            var service = new SendService();
            var obj = new SendObject { Command = LrdMessage.ShutDown };
            // Sending before SendEvent is set must not throw.
            service.Send(obj);

            SendObject received = null;
            service.SendEvent = o => received = o;
            service.Send(obj);
            // Same requires the handler to get the very object that was sent.
            Assert.Same(obj, received);
        }
    }
}
