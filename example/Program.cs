// The library's start: logs in to the app server through KGnNomen, then uses it as a COM client
// uses a Midas.IAppServer. Linux has no COM, so the class is created directly.
using System;
using KGnNomenBD;
namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.Error.WriteLine("Uso: Example.exe HOST:PORT KGnNomenWCF USER PASSWORD");
                return 2;
            }
            KGnNomen nomen = new KGnNomen();
            nomen.Set_Appserver(args[0], args[1]);
            object dataOut;
            string error;
            int login = nomen.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
            Console.WriteLine("ProgramLogin: " + login);
            if (login != 0)
            {
                Console.Error.WriteLine(error);
                nomen.Dispose();
                return 1;
            }

            Midas.IAppServer appServer = nomen;
            object ownerData = null;
            int errors, records;
            appServer.AS_ApplyUpdates("Empleados", "1001;Ana Pérez\n1002;Luis Gómez", -1, out errors, ref ownerData);
            object parameters = DBNull.Value;
            object data = appServer.AS_GetRecords("Empleados", -1, out records, 0, null, ref parameters, ref ownerData);
            Console.WriteLine("Registros (" + records + "):");
            Console.WriteLine(data);
            Console.WriteLine("Fecha del servidor: " + nomen.BuscarFechaServidor());
            nomen.Dispose();
            return 0;
        }
    }
}
