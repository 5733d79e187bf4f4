namespace ComBridge.Tests
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using AppServer;
    using ComBridge.ServiceReference;
    using Xunit;

    /// <summary>
    /// The stand-in server, but the connection drops once EjecutarSQL or AS_ApplyUpdates has run.
    /// </summary>
    public class CaidaServer : BridgeServer, IBridgeService
    {
        /// <summary>
        /// CaidaServer lists IBridgeService again, so this new method implements the operation
        /// instead of BridgeServer's; the base runs first, so the server prints and completes the
        /// call before the drop.
        /// </summary>
        public new int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            int vRetorno = base.EjecutarSQL(pDataIN, out pDataOUT, out pStError);
            // Aborting the session's channel drops the connection before the reply goes out, so
            // the client sees a failed call for work the server did.
            OperationContext.Current.Channel.Abort();
            return vRetorno;
        }

        public new object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object vRetorno = base.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
            OperationContext.Current.Channel.Abort();
            return vRetorno;
        }
    }

    /// <summary>
    /// Drives AppServerBridge as a client does, against the stand-in server hosted in-process. The
    /// tests of one class run one after another, so they share the port.
    /// </summary>
    public class AppServerBridgeTests : IDisposable
    {
        private const string Server = "127.0.0.1:8531";
        private const string Service = "RalviVan";
        /// <summary>
        /// The constructor points Console.Out here so the server's printed lines can be asserted;
        /// consola keeps the original writer so Dispose can restore it.
        /// </summary>
        private readonly StringWriter lineas = new StringWriter();
        private readonly TextWriter consola = Console.Out;
        /// <summary>
        /// Field initializers run before the constructor, so the host is already listening when
        /// Set_Appserver runs.
        /// </summary>
        private ServiceHost host = BridgeServer.Open(Server, Service);
        private readonly AppServerBridge bridge = new AppServerBridge();
        private readonly IAppServerBridge cliente;
        private readonly Midas.IAppServer midas;

        public AppServerBridgeTests()
        {
            Console.SetOut(lineas);
            cliente = bridge;
            // Both interfaces wrap the same bridge object, so Midas calls run in the session that
            // Login opens through cliente.
            midas = bridge;
            cliente.Set_Appserver(Server, Service);
        }

        public void Dispose()
        {
            Console.SetOut(consola);
            // Aborting the host frees the shared port for the next test.
            host.Abort();
        }

        private void Login()
        {
            object vDatOut;
            string vTxtError;
            Assert.Equal(0, cliente.ProgramLogin(new object[] { "ana" }, out vDatOut, out vTxtError));
        }

        /// <summary>
        /// A new host drops the bridge's existing connection, and its sessions start with no user;
        /// Paquetes is static, so Deltas stored earlier survive the restart.
        /// </summary>
        private void ReiniciarServidor()
        {
            host.Abort();
            host = BridgeServer.Open(Server, Service);
        }

        [Fact]
        public void ProgramLogin_ReturnsTheServersCodeAndData()
        {
            object vDatOut;
            string vTxtError;
            Assert.Equal(1, cliente.ProgramLogin(new object[] { "" }, out vDatOut, out vTxtError));
            Assert.Equal("Usuario no informado", vTxtError);
            Assert.Equal(0, cliente.ProgramLogin(new object[] { "ana" }, out vDatOut, out vTxtError));
            Assert.Equal(new object[] { "ana" }, (object[])vDatOut);
            Assert.Equal("", vTxtError);
        }

        [Fact]
        public void CallBeforeLogin_RaisesComExceptionWithTheServersText()
        {
            // The server's FaultException reaches the caller as a COMException whose message
            // carries the fault's text.
            COMException vError = Assert.Throws<COMException>(() => cliente.GenerarRMT(new object[] { "x" }));
            Assert.Contains("La sesión no ha sido iniciada", vError.Message);
        }

        [Fact]
        public void MidasCalls_ForwardDataPackets()
        {
            Login();
            object vOwner = null;
            object vParams = DBNull.Value;
            byte[] vDelta = { 1, 2, 3 };
            int vCuenta;
            Assert.Same(DBNull.Value, midas.AS_ApplyUpdates("Clientes", vDelta, 0, out vCuenta, ref vOwner));
            Assert.Equal(0, vCuenta);
            Assert.Equal(vDelta, midas.AS_GetRecords("Clientes", -1, out vCuenta, 0, null, ref vParams, ref vOwner));
            Assert.Equal(1, vCuenta);
            Assert.Equal("", vParams);
            Assert.Contains("Clientes", (string)midas.AS_GetProviderNames());
            Assert.Equal("Clientes", midas.AS_GetParams("Clientes", ref vOwner));
            Assert.Equal(1, midas.AS_DataRequest("Clientes", DBNull.Value));
            Assert.Equal("fila", midas.AS_RowRequest("Clientes", "fila", 0, ref vOwner));
            midas.AS_Execute("Clientes", "DELETE FROM T", ref vParams, ref vOwner);
            Assert.Contains("AS_Execute Clientes DELETE FROM T", lineas.ToString());
        }

        [Fact]
        public void ServerOperations_AreForwarded()
        {
            Login();
            object vDatOut;
            string vTxtError;
            // Generic echoes its input, so a count of 1 and { "" } show that DBNull.Value travels
            // as a one-item array and returns as an empty string.
            Assert.Equal(1, cliente.Generic(DBNull.Value, out vDatOut));
            Assert.Equal(new object[] { "" }, (object[])vDatOut);
            Assert.Equal(0, cliente.EjecutarSQL(new object[] { "SELECT 1" }, out vDatOut, out vTxtError));
            Assert.Equal(new object[] { "SELECT 1" }, (object[])vDatOut);
            Assert.Equal(1, cliente.EjecutarSQL(new object[] { "" }, out vDatOut, out vTxtError));
            Assert.Equal("Sentencia SQL vacía", vTxtError);
            Assert.InRange(cliente.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            Assert.Equal(2, cliente.GenerarRMT(new object[] { "a", "b" }));
            cliente.BuscarPathProgramaArreglo(new object[] { "nomina" }, "", "", "", out vDatOut);
            Assert.Equal(Path.Combine(Environment.CurrentDirectory, "nomina.exe"), ((object[])vDatOut)[0]);
            cliente.ActualizarSalidas("PRG01");
            cliente.AsignaEmpresa(new object[] { "EMP01" });
            Assert.Contains("ActualizarSalidas PRG01", lineas.ToString());
            Assert.Contains("AsignaEmpresa EMP01", lineas.ToString());
        }

        [Fact]
        public void InputThatIsNotAnArray_FailsWhereTheCastStands()
        {
            Login();
            object vDatOut;
            // A plain string raises COMException from GenerarRMT but InvalidCastException from
            // Generic, so the two convert their input differently.
            Assert.Throws<COMException>(() => cliente.GenerarRMT("x"));
            Assert.Throws<InvalidCastException>(() => cliente.Generic("x", out vDatOut));
        }

        [Fact]
        public void LostConnection_ReconnectsWhereTheCodeSaysSo()
        {
            Login();
            object vDatOut;
            string vTxtError;
            object vOwner = null;
            object vParams = DBNull.Value;
            int vCuenta;
            midas.AS_ApplyUpdates("Pedidos", new byte[] { 7 }, 0, out vCuenta, ref vOwner);
            ReiniciarServidor();
            Assert.Throws<COMException>(() => cliente.EjecutarSQL(new object[] { "SELECT 2" }, out vDatOut, out vTxtError));
            Assert.Equal(0, cliente.EjecutarSQL(new object[] { "SELECT 2" }, out vDatOut, out vTxtError));
            ReiniciarServidor();
            // AS_GetRecords succeeds on its first try after a restart, and it returns the Delta
            // stored before the earlier restart.
            Assert.Equal(new byte[] { 7 }, midas.AS_GetRecords("Pedidos", -1, out vCuenta, 0, "", ref vParams, ref vOwner));
            ReiniciarServidor();
            // After this restart, neither AS_Execute nor the Generic call that follows gets
            // through.
            Assert.Throws<COMException>(() => midas.AS_Execute("Pedidos", "", ref vParams, ref vOwner));
            Assert.Throws<COMException>(() => cliente.Generic(DBNull.Value, out vDatOut));
            host.Abort();
            host = BridgeServer.Open(Server, Service, typeof(CaidaServer));
            cliente.Set_Appserver(Server, Service);
            Login();
            Assert.Throws<COMException>(() => cliente.EjecutarSQL(new object[] { "INSERT 1" }, out vDatOut, out vTxtError));
            Assert.Throws<COMException>(() => midas.AS_ApplyUpdates("Altas", new byte[] { 1 }, 0, out vCuenta, ref vOwner));
            // Each line appears once, so the bridge did not resend EjecutarSQL or AS_ApplyUpdates
            // after the drop, even though the server had run them.
            Assert.Single(lineas.ToString().Split('\n'), l => l.StartsWith("EjecutarSQL INSERT 1"));
            Assert.Single(lineas.ToString().Split('\n'), l => l.StartsWith("AS_ApplyUpdates Altas"));
        }

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            Login();
            bridge.Dispose();
            // Once the bridge is disposed, any call raises COMException instead of reaching the
            // server.
            Assert.Throws<COMException>(() => cliente.BuscarFechaServidor());
        }
    }
}
