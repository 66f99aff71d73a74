// Stand-in for the app server, which is not here: a plain in-memory service for the IKGnNomenWCF
// contract, so that the library's code runs on this machine. It has no business logic and no
// database; each answer is computed from what it receives.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KGnNomenBD.ServiceReference;
namespace KGnNomenServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KGnNomenService : IKGnNomenWCF
    {
        static string user, password;
        // Records of each provider and exits of each program, shared by all sessions.
        static readonly Dictionary<string, List<string>> providers = new Dictionary<string, List<string>>();
        static readonly Dictionary<string, int> exits = new Dictionary<string, int>();

        bool loggedIn;
        object company;

        /// <summary>Hosts the service at net.tcp://localhost:PORT/KGnNomenWCF for that user and password.</summary>
        public static ServiceHost Open(int port, string user, string password)
        {
            KGnNomenService.user = user;
            KGnNomenService.password = password;
            ServiceHost host = new ServiceHost(typeof(KGnNomenService));
            host.AddServiceEndpoint(typeof(IKGnNomenWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/KGnNomenWCF");
            host.Open();
            return host;
        }

        void Call(string operation, params object[] arguments)
        {
            Console.WriteLine(operation + "(" + string.Join(", ", arguments) + ")");
            if (!loggedIn)
            {
                throw new FaultException("Sesión no iniciada");
            }
        }

        static List<string> Records(string provider)
        {
            List<string> records;
            if (!providers.TryGetValue(provider, out records))
            {
                throw new FaultException("Proveedor desconocido: " + provider);
            }
            return records;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin(" + pDataIN[0] + ")");
            loggedIn = Equals(pDataIN[0], user) && Equals(pDataIN[1], password);
            pDataOUT = loggedIn ? new object[] { user } : new object[0];
            pStError = loggedIn ? "" : "Usuario o clave no válidos";
            return loggedIn ? 0 : 1;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Call("AS_ApplyUpdates", ProviderName, Delta);
            lock (providers)
            {
                if (!providers.ContainsKey(ProviderName))
                {
                    providers[ProviderName] = new List<string>();
                }
                providers[ProviderName].AddRange(((string)Delta).Split('\n'));
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Call("AS_GetRecords", ProviderName, Count, CommandText);
            lock (providers)
            {
                IEnumerable<string> found = Records(ProviderName).Where(r => r.Contains(CommandText));
                string[] records = (Count == -1 ? found : found.Take(Count)).ToArray();
                RecsOut = records.Length;
                return string.Join("\n", records);
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Call("AS_DataRequest", ProviderName, Data[0]);
            lock (providers)
            {
                return Records(ProviderName).Count(r => r.Contains((string)Data[0]));
            }
        }

        public object AS_GetProviderNames()
        {
            Call("AS_GetProviderNames");
            lock (providers)
            {
                return string.Join(",", providers.Keys);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Call("AS_GetParams", ProviderName);
            lock (providers)
            {
                return Records(ProviderName).Count;
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Call("AS_RowRequest", ProviderName, Row);
            lock (providers)
            {
                return Records(ProviderName).FirstOrDefault(r => r.StartsWith((string)Row));
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Call("AS_Execute", ProviderName, CommandText);
            lock (providers)
            {
                Params = Records(ProviderName).RemoveAll(r => r.Contains(CommandText));
            }
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Call("Generic", pDataIN.Length);
            pDataOUT = new object[] { company }.Concat(pDataIN).ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Call("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Call("ActualizarSalidas", pStCodProg);
            lock (exits)
            {
                int count;
                exits.TryGetValue(pStCodProg, out count);
                exits[pStCodProg] = count + 1;
            }
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Call("BuscarPathProgramaArreglo", pArrPrograma.Length, pStParams);
            pDataOUT = pArrPrograma.Select(p => (object)(p + ".exe " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Call("GenerarRMT", pDataIN.Length);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Call("AsignaEmpresa", pDataIN[0]);
            company = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Call("EjecutarSQL", pDataIN[0]);
            bool empty = string.IsNullOrEmpty((string)pDataIN[0]);
            pDataOUT = empty ? new object[0] : new object[] { pDataIN[0] };
            pStError = empty ? "Sentencia vacía" : "";
            return empty ? 1 : 0;
        }
    }
}
