// A plain stand-in for the application server that KGnSdsad calls, not a rebuild of it. It hosts
// IKGnSdsadWCF on net.tcp and answers each call from the call's own input, so that the library,
// its tests and the example can run here.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KGnSdsadBD.ServiceReference;

namespace KGnSdsadServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class StandInServer : IKGnSdsadWCF
    {
        // Shared by all sessions, so that a client that reconnects finds what it saved.
        static readonly ConcurrentDictionary<string, object> ProviderData = new ConcurrentDictionary<string, object>();
        static readonly ConcurrentDictionary<string, object[]> ProviderParams = new ConcurrentDictionary<string, object[]>();

        string user;
        object company;

        /// <summary>Usage: KGnSdsadServer.exe address service, e.g. net.tcp://127.0.0.1:8731 KGnSdsad</summary>
        static void Main(string[] args)
        {
            Open(args[0], args[1]);
            Console.WriteLine("Serving " + args[0] + "/" + args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Open(string address, string service)
        {
            ServiceHost host = new ServiceHost(typeof(StandInServer));
            host.AddServiceEndpoint(typeof(IKGnSdsadWCF), new NetTcpBinding(SecurityMode.None), address + "/" + service);
            host.Open();
            return host;
        }

        void Call(string operation, params object[] args)
        {
            Console.WriteLine(operation + " [" + user + "] " + string.Join(" ", args.Select(Show)));
            if (user == null && operation != "ProgramLogin")
                throw new FaultException(operation + ": the session has not logged in");
        }

        static string Show(object value)
        {
            object[] array = value as object[];
            return array == null ? Convert.ToString(value) : "{" + string.Join(",", array.Select(Show)) + "}";
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Call("ProgramLogin", pDataIN);
            string name = Convert.ToString(pDataIN[0]);
            if (name == "")
            {
                pDataOUT = new object[0];
                pStError = "ProgramLogin: the user is empty";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Call("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            ProviderData[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Call("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            object data;
            if (!ProviderData.TryGetValue(ProviderName, out data))
                throw new FaultException("AS_GetRecords: unknown provider " + ProviderName);
            ProviderParams[ProviderName] = Params;
            RecsOut = 1;
            OwnerData = CommandText;
            return data;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Call("AS_DataRequest", ProviderName, Data);
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Call("AS_GetProviderNames");
            return string.Join(",", ProviderData.Keys.OrderBy(name => name));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Call("AS_GetParams", ProviderName, OwnerData);
            object[] values;
            return ProviderParams.TryGetValue(ProviderName, out values) ? string.Join(",", values) : "";
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Call("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            OwnerData = RequestType;
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Call("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            if (string.IsNullOrEmpty(CommandText))
                throw new FaultException("AS_Execute: the command is empty");
            Params = CommandText;
            OwnerData = ProviderName;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Call("Generic", pDataIN);
            pDataOUT = pDataIN.Reverse().ToArray();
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
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Call("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(program => (object)(program + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Call("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Call("AsignaEmpresa", pDataIN);
            company = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Call("EjecutarSQL", pDataIN);
            string statement = Convert.ToString(pDataIN[0]);
            if (statement == "")
            {
                pDataOUT = new object[0];
                pStError = "EjecutarSQL: the statement is empty";
                return 1;
            }
            pDataOUT = new object[] { company, statement };
            pStError = "";
            return 0;
        }
    }
}
