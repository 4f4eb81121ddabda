/*
 * Exposes a COM object that forwards each service call to a WCF channel and turns service errors
 * into COMException for the COM caller. Set_Appserver must run first to build the channel and
 * remember the server and service. ProgramLogin keeps its input so that a later reconnect can log
 * in again. AS_ApplyUpdates, AS_GetRecords and EjecutarSQL rebuild the channel through
 * InicializaServer and repeat the call once on communication or timeout errors. AS_DataRequest,
 * AS_GetProviderNames, AS_GetParams and AS_RowRequest do the same on communication errors only,
 * and the other members just report the failure. Dispose closes the channel, or aborts it if it is
 * faulted.
 */
using System;
using System.Runtime.InteropServices;

using Midas;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace KEdParEvBD
{
   /// <summary>
   /// Exposed to COM with an automatically generated dual class interface, so late-bound clients
   /// can call the public members directly and create the object through its ProgId; the Guid fixes
   /// the class identity in the registry.
   /// </summary>
   [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), Guid("EB2AAF23-89D8-454A-B3CA-FA8AE5F59CF5"), ProgId("KEdParEvBD.KEdParEv")]
   public class KEdParEv : IKEdParEv, IAppServer, IDisposable
   {
       /// <summary>
       /// WCF channel to the service. It is null until Set_Appserver runs and is replaced by each
       /// later Set_Appserver call, including the one InicializaServer makes on reconnect.
       /// </summary>
       private ServiceReference.IKEdParEvWCF com;

       /// <summary>
       /// Last input passed to ProgramLogin, kept so InicializaServer can replay the same login on
       /// a new channel.
       /// </summary>
       private object g_data_in;
       /// <summary>
       /// These receive the output and error text of the replayed login; only g_Txterror is read
       /// afterwards, as the COMException message when that login fails.
       /// </summary>
       private object g_data_out;
       private string g_Txterror;

       /// <summary>
       /// Server and service last given to Set_Appserver, which InicializaServer reuses to rebuild
       /// the channel.
       /// </summary>
       private string g_server;
       private string g_service;

       /// <summary>
       /// Inactivity notice shown to COM clients instead of the exception text for timeouts, and
       /// for communication failures in methods that do not reconnect. It is appended after the
       /// exception type name, either directly or after two spaces.
       /// </summary>
       private const string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

       /// <summary>
       /// Leaves the channel unset. Any service call made before Set_Appserver raises
       /// NullReferenceException on the null channel, and the general catch clauses report it as a
       /// COMException.
       /// </summary>
       public KEdParEv()
        {
        }

        /// <summary>
        /// Rebuilds the channel from the stored server and service, then repeats the stored login.
        /// ProgramLogin returns 1 for a failed login, including communication and timeout failures.
        /// A server that is still unreachable therefore surfaces here as a COMException carrying
        /// that failure's message, and the caller's retry never runs.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(this.g_server, this.g_service);

            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        #region IAppServer Members
        /// <summary>
        /// FaultException derives from CommunicationException, so the order of the catch clauses
        /// matters: service-side faults are reported with their message instead of triggering a
        /// reconnect. An exception thrown by the repeated call leaves the method unwrapped, because
        /// sibling catch clauses do not handle exceptions raised inside a catch block.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, which COM interop passes to the
                // client as a null variant rather than an empty one.
                if (obj == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return obj;
                }
            }
            catch (FaultException ex)
            {
                COMException comex = new COMException(ex.Message);
                throw comex;
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (obj == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return obj;
                }
            }

            catch (TimeoutException)
            {
                this.InicializaServer();
                object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (obj == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return obj;
                }
            }
            catch (Exception e)
            {
                // Any other error becomes a COMException whose text is the exception's full type
                // name followed directly by its message, with no separator.
                COMException comex = new COMException(e.GetType().FullName + e.Message);
                throw comex;
            }
        }

        /// <summary>
        /// Reshapes the COM arguments to fit the contract. A null CommandText becomes an empty
        /// string. DBNull Params yields { "" }, a single value 5 yields { 5 }, and an existing
        /// object array is passed through as the same reference.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";
            if (Params is DBNull)
                Params = "";
            object[] varParams;
            if ((Params is object[]) && !(Params is DBNull))
                varParams = (object[])Params;
            else
            {
                varParams = new object[1];
                varParams[0] = Params;
            }
            try
            {

                object obj= com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref varParams, ref OwnerData);
                // The COM caller gets Params back as an empty string, so whatever the service
                // wrote into varParams is not returned.
                Params = "";
                return obj;
            }
            catch (FaultException ex)
            {
                COMException comex = new COMException(ex.Message);
                throw comex;
            }
            catch (CommunicationException)
            {
                // On the reconnect paths, the already reshaped varParams are sent again, and the
                // result is returned as is, with no DBNull mapping for null.
                this.InicializaServer();
                object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref varParams, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (TimeoutException)
            {
                this.InicializaServer();
                object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref varParams, ref OwnerData);
                Params = "";
                return obj;
            }
            catch (Exception e)
            {
                COMException comex = new COMException(e.GetType().FullName + e.Message);
                throw comex;
            }
        }

        /// <summary>
        /// Data is cast before the try block, so a value that is neither DBNull nor an object array
        /// raises InvalidCastException to the caller rather than a COMException. DBNull becomes {
        /// "" }.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] varData;
            if (!(Data is DBNull))
                varData = (object[])Data;
            else
            {
                varData = new object[1];
                varData[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, varData);
            }
            catch (FaultException ex)
            {
                COMException comex = new COMException(ex.Message);
                throw comex;
            }
            catch (CommunicationException)
            {
                // A broken connection is retried once after InicializaServer, but a timeout is not
                // retried; it is reported with the inactivity notice.
                this.InicializaServer();
                return com.AS_DataRequest(ProviderName, varData);
            }
            catch (TimeoutException teex)
            {
                COMException comex = new COMException(teex.GetType().FullName + Message);
                throw comex;
            }
            catch (Exception e)
            {
                COMException comex = new COMException(e.GetType().FullName + e.Message);
                throw comex;
            }
        }

        /// <summary>
        /// Same error handling as AS_DataRequest: one reconnect and retry on communication failure,
        /// and the inactivity notice on timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                COMException comex = new COMException(ex.Message);
                throw comex;
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException teex)
            {
                COMException comex = new COMException(teex.GetType().FullName + Message);
                throw comex;
            }
            catch (Exception e)
            {
                COMException comex = new COMException(e.GetType().FullName + e.Message);
                throw comex;
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {

                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                COMException comex = new COMException(ex.Message);
                throw comex;
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException teex)
            {
                COMException comex = new COMException(teex.GetType().FullName + Message);
                throw comex;
            }
            catch (Exception e)
            {
                COMException comex = new COMException(e.GetType().FullName + e.Message);
                throw comex;
            }
        }

        /// <summary>
        /// Row is passed as given, without the DBNull or array reshaping that AS_DataRequest
        /// applies.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                COMException comex = new COMException(ex.Message);
                throw comex;
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException teex)
            {
                COMException comex = new COMException(teex.GetType().FullName + Message);
                throw comex;
            }
            catch (Exception e)
            {
                COMException comex = new COMException(e.GetType().FullName + e.Message);
                throw comex;
            }
        }

        /// <summary>
        /// Never reconnects. Communication failures are reported with their own message and
        /// timeouts with the inactivity notice.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                COMException comex = new COMException(ex.Message);
                throw comex;
            }
            catch (CommunicationException ceex)
            {
                COMException comex = new COMException(ceex.Message);
                throw comex;
            }
            catch (TimeoutException teex)
            {
                COMException comex = new COMException(teex.GetType().FullName + Message);
                throw comex;
            }
            catch (Exception e)
            {
                COMException comex = new COMException(e.GetType().FullName + e.Message);
                throw comex;
            }
       }

        #endregion

        #region IKEdParEv Members

        /// <summary>
        /// Records the login input before casting it, so InicializaServer can replay it after a
        /// reconnect. Communication and timeout failures do not throw: they return 1, put the
        /// exception message in p_txtError and set p_data_out to the boxed integer 0. Other errors,
        /// including service faults, become a COMException carrying only the message.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                
                // A non-null value that is not an object array throws InvalidCastException here,
                // and the general catch turns it into a COMException; by then g_data_in has
                // already been replaced.
                object[] args = (object[])p_data_in;
                object[] out_var;
                int resultado = com.ProgramLogin(args, out out_var, out p_txtError);
                p_data_out = out_var;
                return resultado;
            }
            catch (FaultException ex)
            {
                COMException comex = new COMException(ex.Message);
                throw comex;
            }
            catch (CommunicationException commEx)
            {
                p_data_out = 0;
                p_txtError = commEx.Message;
                return 1;
            }        
            catch (TimeoutException commEx)
            {
                p_data_out = 0;
                p_txtError = commEx.Message;
                return 1;
            }        

            catch (Exception e)
            {
                COMException comex = new COMException(e.Message);
                throw comex;
            }
        }

        /// <summary>
        /// DBNull input is sent as { "" }. The cast of any other value happens outside the try, so
        /// a failed cast escapes without wrapping. No reconnect is attempted, and communication
        /// failures and timeouts both report the inactivity notice.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] aDataIN;
            if (pDataIN is DBNull)
            {
                aDataIN = new object[1];
                aDataIN[0] = "";
            }
            else
                aDataIN = (object[])pDataIN;

            try
            {
                object[] out_var;
                int resultado = com.Generic(aDataIN, out out_var);
                pDataOUT = out_var;
                return resultado;
            }
            catch (FaultException ex)
            {
                COMException comex = new COMException(ex.Message);
                throw comex;
            }
            catch (CommunicationException cEx)
            {
                COMException comex = new COMException(cEx.GetType().FullName + Message);
                throw comex;
            }
            catch (TimeoutException teex)
            {
                COMException comex = new COMException(teex.GetType().FullName + Message);
                throw comex;
            }
            catch (Exception ex)
            {
                COMException comex = new COMException(ex.GetType().FullName + ex.Message);
                throw comex;
            }

        }

        /// <summary>
        /// Errors are reported as the type name, two spaces and a message. Communication and
        /// timeout failures use the inactivity notice as that message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                DateTime dt = com.BuscarFechaServidor();
                return dt;
            }
            catch (FaultException ex)
            {
                COMException comex = new COMException(ex.Message);
                throw comex;
            }
            catch (CommunicationException cEx)
            {
                COMException comex = new COMException(cEx.GetType().FullName + "  " + Message);
                throw comex;
            }
            catch (TimeoutException teex)
            {
                COMException comex = new COMException(teex.GetType().FullName + "  " + Message);
                throw comex;
            }
            catch (Exception ex)
            {
                COMException comex = new COMException(ex.GetType().FullName + "  " + ex.Message);
                throw comex;
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                COMException comex = new COMException(ex.Message);
                throw comex;
            }
            catch (CommunicationException cEx)
            {
                COMException comex = new COMException(cEx.GetType().FullName + "  " + Message);
                throw comex;
            }
            catch (TimeoutException teex)
            {
                COMException comex = new COMException(teex.GetType().FullName + "  " + Message);
                throw comex;
            }
            catch (Exception ex)
            {
                COMException comex = new COMException(ex.GetType().FullName + "  " + ex.Message);
                throw comex;
            }
        }

        /// <summary>
        /// The program array is cast inside the try, so a non-array argument is reported as a
        /// COMException naming InvalidCastException. The service's output array is returned as
        /// pDataOUT.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] arrPrograma = (object[])pArrPrograma;
                object[] out_var;
                com.BuscarPathProgramaArreglo(arrPrograma, pStParams, pStTipUsua, pStCodUsua, out out_var);
                pDataOUT = out_var;
            }
            catch (FaultException ex)
            {
                COMException comex = new COMException(ex.Message);
                throw comex;
            }
            catch (CommunicationException cEx)
            {
                COMException comex = new COMException(cEx.GetType().FullName + "  " + Message);
                throw comex;
            }
            catch (TimeoutException teex)
            {
                COMException comex = new COMException(teex.GetType().FullName + "  " + Message);
                throw comex;
            }
            catch (Exception ex)
            {
                COMException comex = new COMException(ex.GetType().FullName + "  " + ex.Message);
                throw comex;
            }
        }

        /// <summary>
        /// GenerarRMT and AsignaEmpresa follow the same pattern: cast to object[] inside the try,
        /// no reconnect, and the inactivity notice for communication and timeout failures.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] aDataIN = (object[])pDataIN;
                int resultado = com.GenerarRMT(aDataIN);
                return resultado;
            }
            catch (FaultException ex)
            {
                COMException comex = new COMException(ex.Message);
                throw comex;
            }
            catch (CommunicationException cEx)
            {
                COMException comex = new COMException(cEx.GetType().FullName + "  " + Message);
                throw comex;
            }
            catch (TimeoutException teex)
            {
                COMException comex = new COMException(teex.GetType().FullName + "  " + Message);
                throw comex;
            }
            catch (Exception ex)
            {
                COMException comex = new COMException(ex.GetType().FullName + "  " + ex.Message);
                throw comex;
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] aDataIN = (object[])pDataIN;
                com.AsignaEmpresa(aDataIN);
            }
            catch (FaultException ex)
            {
                COMException comex = new COMException(ex.Message);
                throw comex;
            }
            catch (CommunicationException cEx)
            {
                COMException comex = new COMException(cEx.GetType().FullName + "  " + Message);
                throw comex;
            }
            catch (TimeoutException teex)
            {
                COMException comex = new COMException(teex.GetType().FullName + "  " + Message);
                throw comex;
            }
            catch (Exception ex)
            {
                COMException comex = new COMException(ex.GetType().FullName + "  " + ex.Message);
                throw comex;
            }
        }

        /// <summary>
        /// Unlike the other IKEdParEv members, a communication or timeout failure here rebuilds the
        /// channel and sends the same input once more. An error in that second call leaves the
        /// method unwrapped.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] aDataIN = (object[])pDataIN;
                object[] out_var;
                int resultado = com.EjecutarSQL(aDataIN, out out_var, out pStError);
                pDataOUT = out_var;
                return resultado;
            }
            catch (FaultException ex)
            {
                COMException comex = new COMException(ex.Message);
                throw comex;
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                object[] aDataIN = (object[])pDataIN;
                object[] out_var;
                int resultado = com.EjecutarSQL(aDataIN, out out_var, out pStError);
                pDataOUT = out_var;
                return resultado;
            }
            catch (TimeoutException)
            {
                this.InicializaServer();
                object[] aDataIN = (object[])pDataIN;
                object[] out_var;
                int resultado = com.EjecutarSQL(aDataIN, out out_var, out pStError);
                pDataOUT = out_var;
                return resultado;
            }
            catch (Exception ex)
            {
                COMException comex = new COMException(ex.GetType().FullName + "  " + ex.Message);
                throw comex;
            }
        }

        /// <summary>
        /// Runs the named server function with the array input. No reconnect is attempted, and both
        /// communication failures and timeouts report the inactivity notice.
        /// </summary>
        public int ExecRemoteFunction(string FunctionName, object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] aDataIN = (object[])pDataIn;
                object[] out_var;
                int resultado = com.ExecRemoteFunction(FunctionName, aDataIN, out out_var, out pStError);
                pDataOut = out_var;
                return resultado;
            }
            catch (FaultException ex)
            {
                COMException comex = new COMException(ex.Message);
                throw comex;
            }
            catch (CommunicationException cEx)
            {
                COMException comex = new COMException(cEx.GetType().FullName + "  " + Message);
                throw comex;
            }
            catch (TimeoutException teex)
            {
                COMException comex = new COMException(teex.GetType().FullName + "  " + Message);
                throw comex;
            }
            catch (Exception ex)
            {
                COMException comex = new COMException(ex.GetType().FullName + "  " + ex.Message);
                throw comex;
            }

        }




        /// <summary>
        /// Stores the endpoint names for later reconnects and takes a new channel from a
        /// ServiceWrapper built from them. InicializaServer calls this method again with the stored
        /// values.
        /// </summary>
        public void Set_Appserver(string server, string service)
        {
            this.g_server = server;
            this.g_service = service;

            com = (new KactusDiscovery.ServiceWrapper<ServiceReference.IKEdParEvWCF>(server, service)).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Closing a faulted WCF channel throws, so a faulted channel is aborted instead and any
        /// other channel is closed normally. Nothing happens if Set_Appserver never ran.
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

        #endregion
    }
}
