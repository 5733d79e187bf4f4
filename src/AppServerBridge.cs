/*
 * Exposes to COM clients a set of calls, most of which forward to a WCF session channel to a
 * remote service and report its errors as COMException. Set_Appserver must run first to build the
 * channel and record the server and service, and ProgramLogin then logs in and records its input.
 * When a call meets a communication failure or timeout, some methods call InicializaServer, which
 * rebuilds the channel from the saved values and replays the saved login. They then either retry
 * the call once or report the failure, while other methods only report it. Dispose closes or
 * aborts the channel.
 */
namespace ComBridge
{
    using System;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using KactusDiscovery;
    /// <summary>
    /// Clase que expone Metodos para la capa de negocio
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), Guid("984F0268-724A-4C12-8770-F44401135D97"), ProgId("NorleLor.RalviVan")]
    public class AppServerBridge : IAppServerBridge, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Inactivity notice appended to the exception type name when a call fails by communication
        /// error or timeout. In the AS_ methods and Generic the two are joined with no separator,
        /// for example "System.TimeoutException" followed directly by the notice; in the later
        /// methods they are joined with two spaces.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente"; 
        /// <summary>
        /// Session channel to the remote service. It is null until Set_Appserver runs and is
        /// replaced by each later Set_Appserver or reconnect, so every call uses whichever channel
        /// is current.
        /// </summary>
        private ServiceReference.IBridgeService com; 
        /// <summary>
        /// Input of the most recent ProgramLogin call, kept so InicializaServer can log in again
        /// with the same data after a reconnect.
        /// </summary>
        private Object g_data_in;
        /// <summary>
        /// These two receive the output and error text of the login replayed by InicializaServer;
        /// g_Txterror becomes the message of the COMException raised when that login returns 1.
        /// </summary>
        private Object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// The server and the service last passed to Set_Appserver (valueA and valueB), kept so a
        /// reconnect rebuilds the channel with the same arguments.
        /// </summary>
        private string g_servidor; 
        private string g_servicio;


        /// <summary>
        /// On a communication failure or timeout it reconnects and logs in again, but does not apply
        /// the Delta a second time, as the server may already have applied it: the failure is
        /// reported instead.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {

                object vReturn = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is mapped to DBNull.Value, which COM interop marshals as a null
                // Variant, so the caller sees a null rather than an empty value.
                if (vReturn == null)
                {
                    return DBNull.Value;
                }
                else
                {

                    return vReturn;
                }

            }
            catch (System.ServiceModel.FaultException exFault)
            {
                // FaultException derives from CommunicationException, so this handler has to come
                // first. A fault reported by the service is passed on with its own message and
                // does not trigger a reconnect.
                throw new COMException(exFault.Message);
            }
            catch (System.ServiceModel.CommunicationException exComm)
            {
                InicializaServer();
                throw new COMException(exComm.GetType().FullName + Message);
            }
            catch (System.TimeoutException exTimeout)
            {
                InicializaServer();
                throw new COMException(exTimeout.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Normalizes the COM arguments into the array the service expects. For example, a DBNull
        /// Params becomes "" and then the one-element array {""}, while an object[] such as {5,
        /// "x"} is passed as is. After a successful call Params is set to "" for the caller, so any
        /// values the service writes into the array are not handed back.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null) CommandText = "";
            if (Params is DBNull) Params = "";
            Object[] vDatIn;
            if (Params is object[] && !(Params is System.DBNull))
            {
                vDatIn = (object[])Params;
            }
            else
            {
                vDatIn = new Object[1];
                vDatIn[0] = Params;
            }
            try
            {
                Object vReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vDatIn, ref OwnerData);
                Params = "";
                return vReturn;
            }
            catch (System.ServiceModel.FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Reconnects, logs in again and retries the read once. An exception from the retry
                // is thrown from inside this handler, so it reaches the caller as the raw WCF
                // exception rather than as a COMException.
                InicializaServer();
                Object vReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vDatIn, ref OwnerData);
                Params = "";
                return vReturn;
            }
            catch (System.TimeoutException)
            {
                // The same reconnect and single retry follows a timeout, so this method recovers
                // the same way from both failure kinds.
                InicializaServer();
                Object vReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref vDatIn, ref OwnerData);
                Params = "";
                return vReturn;
               
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Anything but DBNull is cast to object[] before the try block, so a non-array argument
        /// raises InvalidCastException to the caller unwrapped; DBNull is sent as {""}. Only a
        /// communication failure is retried, once, after a reconnect, while a timeout is reported
        /// without reconnecting.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {

            Object[] vDatIn ;
            if (!(Data is System.DBNull))
            {
                vDatIn = (object[])Data;
            }
            else 
            { 
                 vDatIn = new Object[1];
                vDatIn[0] = ""; 
            }

            try
            {
                return com.AS_DataRequest(ProviderName, vDatIn);
            }
            catch (System.ServiceModel.FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, vDatIn);
            }
            catch (System.TimeoutException exTimeout)
            {
                throw new COMException(exTimeout.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Follows the AS_DataRequest pattern: one reconnect and retry on a communication failure,
        /// while a timeout is reported at once.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException exTimeout)
            {
                throw new COMException(exTimeout.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Same recovery as AS_GetProviderNames; OwnerData goes to the service by reference and
        /// comes back through the same argument.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException exTimeout)
            {
                throw new COMException(exTimeout.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException exTimeout)
            {
                throw new COMException(exTimeout.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Neither failure kind triggers a reconnect here, and a communication error is reported
        /// with the exception's own message rather than the inactivity notice.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (System.ServiceModel.CommunicationException exComm)
            {
                throw new COMException(exComm.Message);
            }
            catch (System.TimeoutException exTimeout)
            {
                throw new COMException(exTimeout.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Stores p_data_in for later replays before casting it, so even an input that fails the
        /// cast is stored. A communication failure or timeout is not thrown: the method returns 0
        /// with p_data_out set to 0 and the error text in p_txtError. InicializaServer tests only
        /// for 1, so it does not treat that result as a failed login.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                // A cast failure here goes to the general handler and becomes a COMException
                // carrying only the message, without the type name.
                Object[] vDatIn = (Object[])p_data_in;                
                Object[] vDatOut;
                int vRetorno = com.ProgramLogin(vDatIn, out vDatOut, out p_txtError);
                p_data_out = vDatOut;
                return vRetorno;
            }
            catch (System.ServiceModel.FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (System.ServiceModel.CommunicationException exComm)
            {
                p_data_out = 0;
                p_txtError = exComm.Message;
                return 0;
            }
            catch (System.TimeoutException exTimeout)
            {
                p_data_out = 0;
                p_txtError = exTimeout.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }
        /// <summary>
        /// DBNull is sent as the one-element array {""}; any other value must be an object[], and
        /// its cast sits outside the try block. Failures are reported without a reconnect.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {            
            Object[] vDatIn;
            if (pDataIN is System.DBNull)
            {
                vDatIn = new Object[1];
                vDatIn[0] = "";
            }
            else 
            {
                vDatIn = (Object[])pDataIN;
            }
            try
            {
                Object[] vDatOut;
                int vRetorno = com.Generic(vDatIn, out vDatOut);
                pDataOUT = vDatOut;
                return vRetorno;
            }
            catch (System.ServiceModel.FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (System.ServiceModel.CommunicationException exComm)
            {
                throw new COMException(exComm.GetType().FullName + Message );
            }
            catch (System.TimeoutException exTimeout)
            {
                throw new COMException(exTimeout.GetType().FullName + Message );
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message );
            }
        }
        /// <summary>
        /// Like the four calls after it, reports every failure as a COMException, joining type name
        /// and message with two spaces, and never reconnects.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (System.ServiceModel.CommunicationException exComm)
            {
                throw new COMException(exComm.GetType().FullName  + "  " + Message);
            }
            catch (System.TimeoutException exTimeout)
            {
                throw new COMException(exTimeout.GetType().FullName  + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (System.ServiceModel.CommunicationException exComm)
            {
                throw new COMException(exComm.GetType().FullName  + "  " + Message);
            }
            catch (System.TimeoutException exTimeout)
            {
                throw new COMException(exTimeout.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast is inside the try block here, so a non-array argument is reported as a
                // COMException carrying the InvalidCastException type name.
                Object[] vDatIn = (Object[])pArrPrograma;
               Object[] vDatOut;
                com.BuscarPathProgramaArreglo(vDatIn, pStParams, pStTipUsua, pStCodUsua, out vDatOut);
               pDataOUT = vDatOut;
            }
            catch (System.ServiceModel.FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (System.ServiceModel.CommunicationException exComm)
            {
                throw new COMException(exComm.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException exTimeout)
            {
                throw new COMException(exTimeout.GetType().FullName  + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName+ "  " + ex.Message);
            }
        }
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                Object[] vDatIn = (Object[])pDataIN;               
                return com.GenerarRMT(vDatIn);
            }
            catch (System.ServiceModel.FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (System.ServiceModel.CommunicationException exComm)
            {
                throw new COMException(exComm.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException exTimeout)
            {
                throw new COMException(exTimeout.GetType().FullName + "  " + Message); 
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                Object[] vDatIn = (Object[])pDataIN;               
                com.AsignaEmpresa(vDatIn);                
            }
            catch (System.ServiceModel.FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (System.ServiceModel.CommunicationException exComm)
            {
                throw new COMException(exComm.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException exTimeout)
            {
                throw new COMException(exTimeout.GetType().FullName + "  " + Message); 
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// On a communication failure or timeout it reconnects and logs in again, but does not repeat
        /// the statement, which the server may already have run: the failure is reported instead.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                Object[] vDatIn = (Object[])pDataIN;
                Object[] vDatOut;
                int vRetorno = com.EjecutarSQL(vDatIn, out vDatOut, out pStError);
                pDataOUT = vDatOut;
                return vRetorno;
            }
            catch (System.ServiceModel.FaultException exFault)
            {
                throw new COMException(exFault.Message);
            }
            catch (System.ServiceModel.CommunicationException exComm)
            {
                // Reconnecting before reporting means the client's next call finds a fresh,
                // logged-in channel, even though this call is reported as failed.
                InicializaServer();
                throw new COMException(exComm.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException exTimeout)
            {
                InicializaServer();
                throw new COMException(exTimeout.GetType().FullName + "  " + Message);
            }

            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }

        /// <summary>
        /// Rebuilds the channel from the saved server and service and replays the saved login, so
        /// it relies on Set_Appserver and ProgramLogin having been called before. A login result of
        /// 1 is raised as a COMException with the returned error text. A login that cannot
        /// communicate returns 0 and is therefore not raised here.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_servicio );          
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1) {
                throw new COMException(g_Txterror);
            }
        }
        /// <summary>
        /// Saves both values for later reconnects, then builds a new channel. Any previous channel
        /// is aborted first, which releases its connection and its factory.
        /// </summary>
        public void Set_Appserver(String valueA, String valueB)
        {            
            g_servidor = valueA;
            g_servicio = valueB;
            if (com != null)
            {
                (com as IClientChannel).Abort();
            }
            com = (new ServiceWrapper<ServiceReference.IBridgeService>(valueA, valueB)).Channel;
        }
        void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        #region IDisposable Members

        /// <summary>
        /// Closes the channel gracefully when possible, but aborts it instead when it is faulted,
        /// because Close on a faulted WCF channel throws. Without a prior Set_Appserver the channel
        /// is null and there is nothing to release.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {

                if ((com as IClientChannel).State == CommunicationState.Faulted)
                {
                    (com as IClientChannel).Abort();
                }
                else
                {
                    (com as IClientChannel).Close();
                }
            }
        }



        #endregion
    }
}
