// Stand-in for the app server: starts the stand-in service on this machine and runs until killed.
using System;
using System.Threading;
namespace KGnNomenServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("Uso: KGnNomenServer.exe PORT USER PASSWORD");
                return 2;
            }
            KGnNomenService.Open(int.Parse(args[0]), args[1], args[2]);
            Console.WriteLine("Escuchando en net.tcp://localhost:" + args[0] + "/KGnNomenWCF");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
