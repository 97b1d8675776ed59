/*
 * Bridges COM callers to a WCF service. Each public method turns COM-style arguments (DBNull,
 * boxed values) into the object[] shapes the service contract expects, forwards them over the
 * channel held in com, and turns WCF failures into a COMException. Set_Appserver must run first,
 * since it builds that channel and keeps host and port for rebuilding it. ProgramLogin records its
 * input so InicializaServer can open a fresh channel and log in again. AS_ApplyUpdates,
 * AS_GetRecords and EjecutarSQL then retry once after communication or timeout errors, and four
 * more AS_ methods retry after communication errors only.
 */
using Midas;
using System;
using KactusDiscovery;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmContiBD.ServiceReference;

namespace KNmContiBD
{
    /// <summary>
    /// Registers the class for COM under a fixed ProgId and Guid. AutoDual builds a dual interface
    /// from the public members, so changing their order or signatures changes what existing COM
    /// clients bind to.
    /// </summary>
    [ComVisible(true),
        ClassInterface(ClassInterfaceType.AutoDual),
        ProgIdAttribute("KNmContiBD.KNmConti"),
        GuidAttribute("710D68E4-496B-4DDF-99FA-D6913C2E01C3")]
    public class KNmConti : IKNmConti, IAppServer, IDisposable
    {
        /// <summary>
        /// Channel created by Set_Appserver and null until then; a call made earlier fails with a
        /// NullReferenceException, which the general handler wraps in a COMException.
        /// </summary>
        IKNmContiWCF com;
        /// <summary>
        /// Last input passed to ProgramLogin, replayed by InicializaServer whenever the channel is
        /// rebuilt.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// Targets for the outputs of the replayed login; only g_Txterror is read, as the text of
        /// the exception thrown when that login returns 1.
        /// </summary>
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Host and port from Set_Appserver, kept so InicializaServer can build a new channel to
        /// the same endpoint.
        /// </summary>
        string g_host;
        string g_port;
        /// <summary>
        /// Spanish text saying the inactivity time was exceeded and asking the user to log in
        /// again; appended to the exception type name when a call times out or loses its channel
        /// and is not retried.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
    
        /// <summary>
        /// Rebuilds the channel and logs in again with the stored input, just before a catch block
        /// repeats its call once. ProgramLogin reports communication and timeout errors by
        /// returning 1 instead of throwing, so a failed reconnection ends here with a COMException
        /// rather than a retry on a broken channel.
        /// </summary>
        private  void InicializaServer()
        {
            this.Set_Appserver(g_host, g_port);
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }
        public void Set_Appserver(String valueA, String valueB)
        {
            g_host = valueA;
            g_port = valueB;
            // Each call makes a new channel, and the contract requires a session, so a new channel
            // starts a new session; this is why InicializaServer logs in again right after calling
            // this.
            com = new ServiceWrapper<IKNmContiWCF>(valueA, valueB).Channel;
        }
       
        #region IAppServer members

        /// <summary>
        /// Forwards the update delta. After a communication or timeout error it reconnects and
        /// repeats the call once; an exception thrown during that retry is raised inside a catch
        /// block, so the sibling handlers do not catch it and it reaches the caller unwrapped.
        /// </summary>
        public Object AS_ApplyUpdates(String ProviderName, Object Delta, Int32 MaxErrors, out Int32 ErrorCount, ref Object OwnerData)
        {
            Object result;
            try
            {
                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value, which COM callers receive as a Null variant
                // rather than an empty one.
                if (result == null)
                    return DBNull.Value;
                return result;
            }
            catch (System.ServiceModel.FaultException exWCF)
            {
                // FaultException derives from CommunicationException, so this handler must stay
                // above the next one; moved below it, service faults would take the
                // reconnect-and-retry path.
                throw new COMException(exWCF.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // ErrorCount and OwnerData returned to the caller come from the retried call.
                InicializaServer();
                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                    return DBNull.Value;
                return result;
            }
            catch (System.TimeoutException)
            {
                // TimeoutException is not a CommunicationException, so it needs its own handler;
                // the retry sends the same arguments again.
                InicializaServer();
                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                    return DBNull.Value;
                return result;
            }
            catch (Exception ex)
            {
                // The text is the exception's full type name followed directly by its message,
                // with no separator.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        

        /// <summary>
        /// The service takes Params as object[], so a single value is wrapped in a one-element
        /// array before forwarding.
        /// </summary>
        public Object AS_GetRecords(String ProviderName, Int32 Count,
          out Int32 RecsOut, Int32 Options, String CommandText, ref object Params, ref Object OwnerData)
        {
            Object result;
            // A null CommandText is sent as an empty string.
            if (CommandText == null)
                CommandText = "";
            // DBNull is first replaced by an empty string, so it ends up sent as the array { "" }.
            if (Params is DBNull)
                Params = "";
            object[] oParametros;
            // An object[] is passed through unchanged; any other value v becomes { v }, for
            // example 5 becomes { 5 }.
            if ((Params is object[]) && (!(Params is DBNull)))
                oParametros = (object[])Params;
            else
            {
                oParametros = new object[1];
                oParametros[0] = Params;
            }
            try
            {
                // The arguments are converted before the try, so both retry paths reuse the same
                // oParametros.
                result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref oParametros, ref OwnerData);
                // The caller's Params is set to an empty string; whatever the service writes back
                // into oParametros is not passed on.
                Params = "";
                return result;
            }
            catch (System.ServiceModel.FaultException exWCF)
            {
                throw new COMException(exWCF.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref oParametros, ref OwnerData);
                Params = "";
                return result;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref oParametros, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Retries once only after a communication error; a timeout throws with the inactivity
        /// message instead.
        /// </summary>
        public Object AS_DataRequest(String ProviderName, Object Data)
        {
            object[] oParametros;
            // Any Data that is not DBNull must already be an object[]; this cast runs before the
            // try, so an InvalidCastException reaches the caller unwrapped. DBNull is sent as { ""
            // }.
            if (!(Data is DBNull))
                oParametros = (object[])Data;
            else
            {
                oParametros = new object[1];
                oParametros[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, oParametros);
            }
            catch (System.ServiceModel.FaultException exWCF)
            {
                throw new COMException(exWCF.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, oParametros);
            }
            catch (System.TimeoutException ex)
            {
                // No retry on timeout: the type name is followed directly by the inactivity text.
                throw new COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Takes no arguments; errors are handled as in AS_DataRequest, with a reconnect and retry
        /// on communication errors and the inactivity message on timeout.
        /// </summary>
        public Object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException exWCF)
            {
                throw new COMException(exWCF.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// OwnerData passes by reference to the service and back; errors are handled as in
        /// AS_GetProviderNames.
        /// </summary>
        public Object AS_GetParams(String ProviderName, ref Object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException exWCF)
            {
                throw new COMException(exWCF.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Row and RequestType are forwarded unchanged; errors are handled as in
        /// AS_GetProviderNames.
        /// </summary>
        public Object AS_RowRequest(String ProviderName, Object Row, Int32 RequestType, ref Object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException exWCF)
            {
                throw new COMException(exWCF.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Never reconnects: a communication error becomes a COMException carrying its own message,
        /// and a timeout carries the inactivity text. Params and OwnerData are forwarded by
        /// reference as given, with no DBNull or array conversion.
        /// </summary>
        public void AS_Execute(String ProviderName, String CommandText, ref Object Params, ref Object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException exWCF)
            {
                throw new COMException(exWCF.Message);
            }
            catch (System.ServiceModel.CommunicationException exWCF)
            {
                throw new COMException(exWCF.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #endregion

        #region IKNmConti members

        
        /// <summary>
        /// Logs in on the current channel and records the input for later replays. Communication
        /// and timeout errors do not throw here; they return 1 with the exception text, and
        /// InicializaServer relies on this to decide whether to throw.
        /// </summary>
        public Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast, so even an input that fails the cast becomes the value
                // InicializaServer replays.
                g_data_in = p_data_in;
                object[] pDataOut;
                // The service expects object[]; any other input throws InvalidCastException, which
                // the last handler wraps.
                object[] data_in = (object[])p_data_in;
                int iRes = com.ProgramLogin(data_in, out pDataOut, out p_txtError);
                    p_data_out = pDataOut;
                    return iRes;
            }
            catch (System.ServiceModel.FaultException exWCF)
            {
                throw new COMException(exWCF.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // On this path p_data_out holds a boxed 0 rather than an array, so callers must
                // check the return value before reading it.
                p_data_out = 0;
                p_txtError =  ex.Message;
                return 1;
            }
            catch (System.TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }
        /// <summary>
        /// DBNull becomes { "" }; any other value must be an object[], cast before the try, so a
        /// failing cast reaches the caller unwrapped. Every channel error throws and nothing is
        /// retried.
        /// </summary>
        public Int32 Generic(Object pDataIN, out Object pDataOUT)
        {
            object[] pDataIn;
            if (pDataIN is DBNull)
            {
                pDataIn = new object[1];
                pDataIn[0] = "";
            }
            else pDataIn = (object[])pDataIN;
            try
            {
                object[] pDataOut;
                int iRes = com.Generic(pDataIn, out pDataOut);
                    pDataOUT = pDataOut;
                    return iRes;
            }
            catch (System.ServiceModel.FaultException exWCF)
            {
                throw new COMException(exWCF.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + this.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Returns the service's DateTime. In this method and those below it, the handlers separate
        /// the type name from the text with two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException exWCF)
            {
                throw new COMException(exWCF.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Sends the program code with no result; every failure throws a COMException and none is
        /// retried.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException exWCF)
            {
                throw new COMException(exWCF.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// The array the service fills reaches pDataOUT only when the call succeeds, because every
        /// handler throws.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] arrPrograma = (object[])pArrPrograma;
                object[] pDataOut;
                com.BuscarPathProgramaArreglo(arrPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataOut);
                    pDataOUT = pDataOut;
                  
            }
            catch (System.ServiceModel.FaultException exWCF)
            {
                throw new COMException(exWCF.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Returns the service's int unchanged; pDataIN must be an object[].
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] pDataIn = (object[])pDataIN;
                return com.GenerarRMT(pDataIn);
            }
            catch (System.ServiceModel.FaultException exWCF)
            {
                throw new COMException(exWCF.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
           
        }
        /// <summary>
        /// pDataIN must be an object[]; nothing is returned and every failure throws.
        /// </summary>
        public void AsignaEmpresa( object pDataIN)
        {
            try
            {
                object[] pDataIn = (object[])pDataIN;
                com.AsignaEmpresa(pDataIn);
                            }
            catch (System.ServiceModel.FaultException exWCF)
            {
                throw new COMException(exWCF.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
          
        }
        /// <summary>
        /// The only method in this region that reconnects and retries once, after communication or
        /// timeout errors. The input is cast again in each retry branch, and a failure during the
        /// retry reaches the caller unwrapped.
        /// </summary>
        public Int32 EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError)
        {
            object[] pDataIn;
            object[] pDataOut;
            int iRes;
            try
            {
                pDataIn = (object[])pDataIN;
                iRes = com.EjecutarSQL(pDataIn, out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return iRes;
            }
            catch (System.ServiceModel.FaultException exWCF)
            {
                throw new COMException(exWCF.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                pDataIn = (object[])pDataIN;
                iRes = com.EjecutarSQL(pDataIn, out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return iRes;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                pDataIn = (object[])pDataIN;
                iRes = com.EjecutarSQL(pDataIn, out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return iRes;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Procedimientos, ValidarLicencia, NotificarMail and IntegAthenea share one shape: cast
        /// the input to object[], forward it, copy the output array and status code back, and throw
        /// a COMException on every failure without retrying.
        /// </summary>
        public Int32 Procedimientos(Object pDataIn, out Object pDataOut, out String pStError)
        {
            try
            {
                object[] pDataIN = (object[])pDataIn;
                object[] pDataOUT;
                Int32 iRes = com.Procedimientos(pDataIN, out pDataOUT, out pStError);
                    pDataOut = pDataOUT;
                    return iRes;
            }
            catch (System.ServiceModel.FaultException exWCF)
            {
                throw new COMException(exWCF.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int ValidarLicencia( object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] pDataIN = (object[])pDataIn;
                object[] pDataOUT;
                int iResSSF = com.ValidarLicencia(pDataIN, out pDataOUT, out pStError);
                    pDataOut = pDataOUT;
                    return iResSSF;
                
            }
            catch (System.ServiceModel.FaultException exWCF)
            {
                throw new COMException(exWCF.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int NotificarMail(Object pDataIn, out Object pDataOut, out string pStError)
        {
            try
            {
                object[] pDataIN = (object[])pDataIn;
                object[] pDataOUT;
                int iRes = com.NotificarMail(pDataIN, out pDataOUT, out pStError);
                    pDataOut = pDataOUT;
                    return iRes;
            }
            catch (System.ServiceModel.FaultException exWCF)
            {
                throw new COMException(exWCF.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int IntegAthenea(Object pDataIn, out Object pDataOut, out string pStError)
        {
            try
            {
                object[] pDataIN = (object[])pDataIn;
                object[] pDataOUT;
                int iRes = com.IntegAthenea(pDataIN, out pDataOUT, out pStError);
                    pDataOut = pDataOUT;
                    return iRes;
            }
            catch (System.ServiceModel.FaultException exWCF)
            {
                throw new COMException(exWCF.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        #region funciones privadas
        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }
        #endregion

        /// <summary>
        /// A faulted channel is aborted because calling Close on it would throw; any other channel
        /// is closed normally, which ends its session.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                if (channel.State == System.ServiceModel.CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }
            }

        }

    }
}
