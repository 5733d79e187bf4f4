// Stand-in for the application server: it answers each call of IBridgeService from what the call
// sends, keeps the last Delta applied per provider, and runs no SQL.
namespace AppServer
{
    using System;
    using System.Collections.Concurrent;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;
    using ComBridge.ServiceReference;

    /// <summary>
    /// One instance per session; its state is the user that logged in.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class BridgeServer : IBridgeService
    {
        /// <summary>
        /// The last Delta applied, per provider name, shared by all sessions.
        /// </summary>
        private static readonly ConcurrentDictionary<string, object> Paquetes = new ConcurrentDictionary<string, object>();
        private string usuario;

        /// <summary>
        /// Hosts the service at net.tcp://server/service, with the binding of ServiceWrapper; tipo
        /// is the BridgeServer class that serves it, BridgeServer itself when it is null.
        /// </summary>
        public static ServiceHost Open(string server, string service, Type tipo = null)
        {
            ServiceHost vHost = new ServiceHost(tipo ?? typeof(BridgeServer));
            vHost.AddServiceEndpoint(typeof(IBridgeService), new NetTcpBinding(SecurityMode.None), "net.tcp://" + server + "/" + service);
            vHost.Open();
            return vHost;
        }

        public static void Main(string[] args)
        {
            Open(args[0], args[1]);
            Console.WriteLine("Escuchando en net.tcp://" + args[0] + "/" + args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Prints the call line; every operation but ProgramLogin needs a session logged in.
        /// </summary>
        private void Llamada(string pOperacion, object pArgumento)
        {
            Console.WriteLine(pOperacion + " " + pArgumento);
            if (usuario == null && pOperacion != "ProgramLogin")
            {
                throw new FaultException("La sesión no ha sido iniciada");
            }
        }

        private static string Texto(object[] pDatos)
        {
            return pDatos == null ? "" : string.Join(",", pDatos);
        }

        private static int Cantidad(object[] pDatos)
        {
            return pDatos == null ? 0 : pDatos.Length;
        }

        /// <summary>
        /// True when there is no first item, or it is empty.
        /// </summary>
        private static bool PrimeroVacio(object[] pDatos)
        {
            return Cantidad(pDatos) == 0 || string.IsNullOrEmpty(Convert.ToString(pDatos[0]));
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Llamada("ProgramLogin", Texto(pDataIN));
            if (PrimeroVacio(pDataIN))
            {
                pDataOUT = new object[0];
                pStError = "Usuario no informado";
                return 1;
            }
            usuario = pDataIN[0].ToString();
            pDataOUT = new object[] { usuario };
            pStError = "";
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            Llamada("BuscarFechaServidor", "");
            return DateTime.Now;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Llamada("Generic", Texto(pDataIN));
            pDataOUT = pDataIN;
            return Cantidad(pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Llamada("EjecutarSQL", Texto(pDataIN));
            if (PrimeroVacio(pDataIN))
            {
                pDataOUT = new object[0];
                pStError = "Sentencia SQL vacía";
                return 1;
            }
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Llamada("ActualizarSalidas", pStCodProg);
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Llamada("AsignaEmpresa", Texto(pDataIN));
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Llamada("GenerarRMT", Texto(pDataIN));
            return Cantidad(pDataIN);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Llamada("BuscarPathProgramaArreglo", Texto(pArrPrograma));
            pDataOUT = (pArrPrograma ?? new object[0]).Select(p => (object)Path.Combine(Environment.CurrentDirectory, p + ".exe")).ToArray();
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Llamada("AS_ApplyUpdates", ProviderName);
            Paquetes[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Llamada("AS_GetRecords", ProviderName);
            object vPaquete;
            RecsOut = Paquetes.TryGetValue(ProviderName, out vPaquete) ? 1 : 0;
            return vPaquete;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Llamada("AS_DataRequest", ProviderName);
            return Cantidad(Data);
        }

        public object AS_GetProviderNames()
        {
            Llamada("AS_GetProviderNames", "");
            return string.Join(",", Paquetes.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Llamada("AS_GetParams", ProviderName);
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Llamada("AS_RowRequest", ProviderName);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Llamada("AS_Execute", ProviderName + " " + CommandText);
        }
    }
}
