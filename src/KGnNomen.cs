/*
 * Exposes a COM object that forwards each call to a WCF channel typed by IKGnNomenWCF, converting
 * COM-style object arguments to object arrays and returning the service's results. Set_Appserver
 * must run first to create the channel. ProgramLogin stores its input so that InicializaServer can
 * later rebuild the channel from the saved server and path and log in again with the same data.
 * AS_ApplyUpdates, AS_GetRecords, AS_DataRequest, AS_GetProviderNames, AS_GetParams, AS_RowRequest
 * and EjecutarSQL reconnect and repeat the call once after a CommunicationException. The remaining
 * methods turn every failure into a COMException. Dispose closes or aborts whatever channel is
 * current.
 */
using System;
using System.Runtime.InteropServices;
using KactusDiscovery;
using System.ServiceModel;
namespace KGnNomenBD
{
	/// <summary>
	/// The COM contract for the operations outside IAppServer. Arguments are typed object so that
	/// COM callers can pass variants, which the class casts to object arrays before forwarding.
	/// </summary>
	[Guid("E28322FD-C03F-4188-ADAD-D0A344341310")]
	[ComVisible(true)]
    public interface IKGnNomen
    {
        /// <summary>
        /// Must be called before any other member. Until then the channel field is null, and every
        /// forwarded call fails inside its try block.
        /// </summary>
        void Set_Appserver(string server, string servicePath);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);

        System.DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        
    }
    /// <summary>
    /// The class implements both IKGnNomen and IAppServer, so one COM object serves login, the
    /// generic operations and the provider calls over a single channel.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid("852C307D-5373-45AA-85AE-F0840702A653")]
	[ProgId("KGnNomenBD.KGnNomen")]
	[ComVisible(true)]
	public class KGnNomen : IKGnNomen, Midas.IAppServer, IDisposable
	{
		/// <summary>
		/// The current service channel. It is null until Set_Appserver runs and is replaced on
		/// every reconnect. The code casts it to IClientChannel to abort or close it.
		/// </summary>
		KGnNomenBD.ServiceReference.IKGnNomenWCF com;

        /// <summary>
        /// The last login input, stored by ProgramLogin and replayed by InicializaServer.
        /// </summary>
        Object g_data_in;
        /// <summary>
        /// Receives the output of a replayed login. No shown code reads it afterwards.
        /// </summary>
        Object g_data_out;
        String g_Txterror;
        /// <summary>
        /// Set_Appserver saves the server and service path here so that InicializaServer can build
        /// the same endpoint again.
        /// </summary>
        String g_server;
        String g_servicePath;
        /// <summary>
        /// Fixed user-facing text that several handlers put in the COMException in place of the
        /// exception's own message.
        /// </summary>
        private String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        public KGnNomen()
        {
        }

        /// <summary>
        /// Rebuilds the channel and then logs in on it. Set_Appserver has to come first so that the
        /// login runs on the new channel rather than the failed one. This relies on ProgramLogin
        /// having been called at least once, because it replays g_data_in.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_server, g_servicePath);
            // A result of 1 is a rejected login. ProgramLogin returns 0 with the reason on a
            // communication or timeout failure, so that case throws too instead of retrying the
            // operation on a channel without a login.
            int resultado = ProgramLogin(g_data_in, out g_data_out, out g_Txterror);
            if (resultado == 1 || (resultado == 0 && !String.IsNullOrEmpty(g_Txterror)))
            {
                throw new COMException(g_Txterror);
            }
        }
        /// <summary>
        /// Saves both values so a reconnect can build the same endpoint again. Each call replaces
        /// the current channel with a new one and aborts the old one.
        /// </summary>
        public void Set_Appserver(String server, String servicePath)
        {
            g_server = server;
            g_servicePath = servicePath;
            // The new wrapper is created before the old channel is aborted.
            ServiceWrapper<KGnNomenBD.ServiceReference.IKGnNomenWCF> clientService = new ServiceWrapper<KGnNomenBD.ServiceReference.IKGnNomenWCF>(server, servicePath);
            // On the first call there is no previous channel to abort.
            if (com != null)
            {
                ((IClientChannel)com).Abort();
            }
			com = clientService.Channel;
        }
        /// <summary>
        /// A null result from the service goes back as DBNull.Value, so the COM caller receives a
        /// Null variant. A CommunicationException or a TimeoutException triggers one reconnect and
        /// a repeat of the call. If InicializaServer or the repeated call throws, that exception
        /// leaves the method as it is.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
			{
                object resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (resultado == null)
                {
                    return DBNull.Value;
                }
                return resultado;
            }
            catch (FaultException vException)
            {
                throw new COMException(vException.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (resultado == null)
                {
                    return DBNull.Value;
                }
                return resultado;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (resultado == null)
                {
                    return DBNull.Value;
                }
                return resultado;
            }
            catch(Exception ex)
            {
                // The type name and the message are joined with no separator.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Inputs are normalized before the call. A null CommandText becomes "". A DBNull Params
        /// becomes {""}. A scalar is wrapped in a one-element array, for example Params = 5 is sent
        /// as {5}. An array passes through unchanged.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is DBNull)
            {
                Params = "";
            }
            object[] var_params;
            if (Params is object[])
            {
                var_params = (object[])Params;
            }
            else
            {
                var_params = new object[1];
                var_params[0] = Params;
            }
            try
            {
                object resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref var_params, ref OwnerData);
                // Params receives the array that came back, with the provider's output parameters.
                Params = var_params;
                return resultado;

            }
            catch (FaultException vException)
            {
                throw new COMException(vException.Message);
            }
            catch (CommunicationException)
            {
                // The retry reuses var_params and CommandText as they were normalized above.
                InicializaServer();
                object resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref var_params, ref OwnerData);
                Params = var_params;
                return resultado;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref var_params, ref OwnerData);
                Params = var_params;
                return resultado;
            }
            catch(Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Any Data other than DBNull must be an object array. The cast happens outside the try
        /// block, so an InvalidCastException reaches the caller unwrapped. A null Data passes as a
        /// null array, and DBNull becomes {""}.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] var_data;
            if (!(Data is System.DBNull))
            {
                var_data = (object[])Data;
            }
            else
            {
                var_data = new object[1];
                var_data[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, var_data);
            }
            catch (FaultException vException)
            {
                throw new COMException(vException.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, var_data);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Same handling as AS_DataRequest. A communication failure gets one reconnect and a retry,
        /// and a timeout gets the fixed message.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException vException)
            {
                throw new COMException(vException.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException vException)
            {
                throw new COMException(vException.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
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
            catch (FaultException vException)
            {
                throw new COMException(vException.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// This method never reconnects. A communication failure is reported with the exception's
        /// own message, not the fixed text.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException vException)
            {
                throw new COMException(vException.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// The input is stored before the cast and the call, so a later reconnect replays it even
        /// if this login fails. A communication failure or a timeout does not throw. It returns 0
        /// with the error text, which InicializaServer checks.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                // The input must be an object array or null. Any other type fails here and is
                // rethrown by the final catch as a COMException.
                object[] pDataIN = (object[])p_data_in;
                object[] pDataOUT;
                int resultado = com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;
                return resultado;
            }
            catch (FaultException vException)
            {
                throw new COMException(vException.Message);
            }
            catch (CommunicationException ex)
            {
                // Out parameters must be assigned on every path that returns. The output becomes
                // the boxed integer 0, not an array.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }
        /// <summary>
        /// DBNull input is sent as {""}. Any other non-array fails at the cast outside the try
        /// block. This method does not reconnect, and both communication failures and timeouts
        /// report the fixed message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pDataInOut;
            if (pDataIN is DBNull)
            {
                pDataInOut=new object[1];
                pDataInOut[0] = "";
            }
            else
            {
                pDataInOut = (object[])pDataIN;
            }
            try
            {
                object[] pDataOUTCon;
                int resultado = com.Generic(pDataInOut, out pDataOUTCon);
                pDataOUT = pDataOUTCon;
                return resultado;
            }
            catch (FaultException vException)
            {
                throw new COMException(vException.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public System.DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException vException)
            {
                throw new COMException(vException.Message);
            }
            catch (CommunicationException ex)
            {
                // From here on, the handlers put two spaces between the type name and the text.
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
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
            catch (FaultException vException)
            {
                throw new COMException(vException.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Unlike Generic, the cast is inside the try block, so a non-array input is rethrown as a
        /// COMException by the final catch.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pDataIN = (object[])pArrPrograma;
                object[] pDataOUTCon;
                com.BuscarPathProgramaArreglo(pDataIN, pStParams, pStTipUsua, pStCodUsua, out pDataOUTCon);
                pDataOUT = pDataOUTCon;
            }
            catch (FaultException vException)
            {
                throw new COMException(vException.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] pDataInOut = (object[])pDataIN;
                return com.GenerarRMT(pDataInOut);
            }
            catch (FaultException vException)
            {
                throw new COMException(vException.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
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
                object[] pDataInOut = (object[])pDataIN;
                com.AsignaEmpresa(pDataInOut);
            }
            catch (FaultException vException)
            {
                throw new COMException(vException.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pDataInOut = (object[])pDataIN;
                // The same local holds the input and then receives the service's output array
                // through the out argument.
                int resultado = com.EjecutarSQL(pDataInOut, out pDataInOut, out pStError);
                pDataOUT = pDataInOut;
                return resultado;
            }
            catch (FaultException vException)
            {
                throw new COMException(vException.Message);
            }
            catch (CommunicationException)
            {
                // The cast is repeated because the try block's local is out of scope here. The
                // retry therefore starts from the caller's original input, not from any partial
                // output.
                InicializaServer();
                object[] pDataInOut = (object[])pDataIN;
                int resultado = com.EjecutarSQL(pDataInOut, out pDataInOut, out pStError);
                pDataOUT = pDataInOut;
                return resultado;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] pDataInOut = (object[])pDataIN;
                int resultado = com.EjecutarSQL(pDataInOut, out pDataInOut, out pStError);
                pDataOUT = pDataInOut;
                return resultado;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }


        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Closing a faulted WCF channel throws, so a faulted channel is aborted instead. Any other
        /// state gets a normal Close. The field is not cleared, so a later call still uses the
        /// closed channel.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }
    }
}
