// Stand-in for the product's desktop program, Days.exe, which isn't here: a process of that name
// that stays up until it is ended.
using System.Threading;

namespace Days
{
    public static class Program
    {
        public static void Main()
        {
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
