/*
 * Adapts COM callers to a WCF session service: each service member forwards to the IKGnSdsadWCF
 * channel in com, converting object arguments to the object[] the contract expects and exceptions
 * to COMException. Set_Appserver must run first, since it creates that channel and saves the
 * endpoint. ProgramLogin saves its input so InicializaServer can rebuild the channel and log in
 * again. AS_ApplyUpdates, AS_GetRecords and EjecutarSQL reconnect and retry once on communication
 * errors and timeouts. AS_DataRequest, AS_GetProviderNames, AS_GetParams and AS_RowRequest do so
 * only on communication errors, and the others never retry. Dispose closes or aborts the current
 * channel.
 */
using System;
using System.Runtime.InteropServices;
using Midas;
using System.ServiceModel;
using KactusDiscovery;
using KGnSdsadBD.ServiceReference;

namespace KGnSdsadBD
    {
        /// <summary>
        /// AutoDual exposes the class's public members, including the IAppServer methods, to COM
        /// clients through a dual class interface under the given ProgId.
        /// </summary>
        [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), Guid("B5998EF1-0E39-4492-A601-0564D48A3898"), ProgId("KGnSdsadBD.KGnSdsad")]
        public class KGnSdsad : IKGnSdsad, IAppServer, IDisposable
        {
        /// <summary>
        /// Current service channel, null until Set_Appserver runs and replaced on every reconnect.
        /// Each method reads it at call time, so a retry after InicializaServer goes through the
        /// new channel.
        /// </summary>
        IKGnSdsadWCF com;
        /// <summary>
        /// Fixed text used instead of the exception's own message when a timeout or communication
        /// error is reported rather than retried, placed after the exception's full type name.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Input of the most recent ProgramLogin call, saved before that call runs so
        /// InicializaServer can repeat the same login after reconnecting.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receives the output of the repeated login in InicializaServer; its type tells that
        /// method whether the login was caught as a failure.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;

        /// <summary>
        /// Endpoint from the last Set_Appserver call; InicializaServer passes both values back to
        /// rebuild the channel.
        /// </summary>
        private string g_address;
        private string g_service;

        #region AppServer methods

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                // A null result is replaced by DBNull.Value so the COM caller receives a null
                // variant rather than an empty reference; both retry paths map it the same way.
                object data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (data == null) ? System.DBNull.Value : data;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // FaultException derives from CommunicationException, so this clause has to come
                // first; it keeps faults reported by the service from being treated as connection
                // failures and resent.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Rebuild the channel and log in again, then send the same delta once more. An
                // exception from the retried call is raised inside the catch block, so it leaves
                // the method unwrapped instead of becoming a COMException.
                InicializaServer();
                object data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (data == null) ? System.DBNull.Value : data;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (data == null) ? System.DBNull.Value : data;

            }
            catch (System.Exception ex)
            {
                // Any other exception becomes a COMException whose text is the full type name
                // followed directly by the message, with no separator.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null CommandText is sent as an empty string.
            if (CommandText == null) CommandText = "";
            // DBNull parameters become an empty string, which the next step wraps, so the service
            // receives a one-element array holding "".
            if (Params is DBNull) Params = "";

            object[] ObjParams;
            // The contract takes object[]: an array passes through as is, and any other value is
            // wrapped, for example 7 becomes { 7 }.
            if (Params is object[])
                ObjParams = (object[])Params;
            else
            {
                ObjParams = new object[1];
                ObjParams[0] = Params;
            }

            try
            {
                object Data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ObjParams, ref OwnerData);
                // The caller's Params is reset to an empty string after every successful call.
                // Unlike AS_ApplyUpdates, a null Data is returned as is.
                Params = "";
                return Data;

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Communication failure: reconnect and repeat the request once with the same,
                // already converted ObjParams.
                InicializaServer();
                object Data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ObjParams, ref OwnerData);
                Params = "";
                return Data;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object Data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ObjParams, ref OwnerData);
                Params = "";
                return Data;
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] ObjData;
            // DBNull becomes a one-element array holding an empty string. Any other value must
            // already be an object[], because the cast runs before the try block; an
            // InvalidCastException there reaches the caller without being turned into a
            // COMException.
            if (Data is DBNull)
            {
                ObjData = new object[1];
                ObjData[0] = "";
            }
            else
                ObjData = (object[])Data;
            try
            {
                return com.AS_DataRequest(ProviderName, ObjData);

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Only communication failures reconnect and retry here; a timeout is reported with
                // the fixed Message text.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, ObjData);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
            
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // The retried call runs outside the try, so if it fails too, its exception is
                // raised unwrapped.
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }

        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                // This operation never reconnects: a communication failure is reported with its
                // own message, just like a service fault.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion
        /// <summary>
        /// Rebuilds the channel and logs in again with the saved data. A login result of 1, or a
        /// login that failed on a communication error or timeout (data out is the integer 0), is
        /// treated as failure and raises the error text.
        /// </summary>
        private void InicializaServer()
        {
            // The channel has to be rebuilt before the login, because ProgramLogin below sends on
            // com.
            Set_Appserver(g_address, g_service);
            // ProgramLogin also stores g_data_in again, so the saved input stays the same. A
            // successful login puts an object[] into g_data_out, which is why the type test
            // separates it from the caught-failure result.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1 || g_data_out is int)
                throw new COMException(g_Txterror);
        }

        public void Set_Appserver(string address, string service)
        {
            // Saved so that InicializaServer can rebuild a channel to the same endpoint.
            g_address = address;
            g_service = service;

            // The old channel is aborted once it is replaced.
            IKGnSdsadWCF old = com;
            // The new channel is stored before the old one is aborted, so com never refers to an
            // aborted channel. On the first call old is null and the abort is skipped.
            com = new ServiceWrapper<IKGnSdsadWCF>(address, service).Channel;
            if (old != null) ((IClientChannel)old).Abort();
        }


        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        #region "WCF service methods"




        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {

                // Saved before the call, so even a login that then fails replaces the input
                // InicializaServer will resend.
                g_data_in = p_data_in;
                object[] data_out;
                // A p_data_in that is not an object[] fails this cast inside the try and is
                // reported as a COMException carrying the exception's message.
                int ret = com.ProgramLogin((object[])p_data_in, out data_out, out p_txtError);
                p_data_out = data_out;
                return ret;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Communication failures, and timeouts below, do not throw. The caller gets 0, the
                // integer 0 in p_data_out and the exception message as error text, the shape
                // InicializaServer checks for.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (System.TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }


        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pObjArrDat;
            // DBNull input is sent as a one-element array holding an empty string. Other input is
            // cast before the try, so a non-array value raises InvalidCastException unwrapped.
            if (pDataIN is DBNull)
            {
                pObjArrDat = new object[1];
                pObjArrDat[0] = "";
            }
            else
            {
                pObjArrDat = (object[])pDataIN;

            }
            try
            {
                object[] pObjArrDatR;
                // The service's result code and output array are returned unchanged; this
                // operation never reconnects.
                int ret = com.Generic(pObjArrDat, out pObjArrDatR);
                pDataOUT = pObjArrDatR;
                return ret;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }

        }
        
        public System.DateTime BuscarFechaServidor()
        {
            try
            {
                // From here on, messages put two spaces between the exception type name and the
                // text, unlike the members above.
                return com.BuscarFechaServidor();

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Communication failures and timeouts are not retried; both report the fixed
                // Message text.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pDataOUTR;
                // The cast of pArrPrograma runs inside the try, so a non-array value is reported
                // as a COMException starting with System.InvalidCastException.
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataOUTR);
                pDataOUT = pDataOUTR;
                
            }

            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // The service's integer result is returned unchanged; a non-array pDataIN is
                // caught by the last clause and raised as a COMException.
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }


        /// <summary>
        /// Communication errors and timeouts reconnect and retry once. A failed re-login raises
        /// COMException; a failure inside the retried call escapes as the original exception type.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            // Set on each path that does not throw, which lets the single return after the try
            // statement read it.
            int ret;

            try
            {
                object[] pObjArrDatR;
                // A non-array pDataIN fails the cast inside the try and becomes a COMException
                // with two spaces between type name and message.
                ret = com.EjecutarSQL((object[])pDataIN, out pObjArrDatR, out pStError);
                pDataOUT = pObjArrDatR;
                
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // Kept above the CommunicationException clause, which FaultException derives from,
                // so service faults are not retried.
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)

            {
                // The retry resends the same pDataIN on the new channel, and its result and
                // outputs replace those of the failed attempt.
                InicializaServer();
                object[] pObjArrDatR;
                ret = com.EjecutarSQL((object[])pDataIN, out pObjArrDatR, out pStError);
                pDataOUT = pObjArrDatR;

            }

            catch (System.TimeoutException)

            {
                // Timeouts take the same reconnect-and-resend path as communication failures.
                InicializaServer();
                object[] pObjArrDatR;
                ret = com.EjecutarSQL((object[])pDataIN, out pObjArrDatR, out pStError);
                pDataOUT = pObjArrDatR;
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
            return ret;
        }

        #endregion

        #region IDisposable Members
        public void Dispose()
            {
                // There is nothing to release when Set_Appserver was never called.
                if (com != null)
                {
                    // A faulted WCF channel throws on Close, so it is aborted; a channel in any
                    // other state is closed normally.
                    if (((IClientChannel)com).State == CommunicationState.Faulted)
                    {
                        ((IClientChannel)com).Abort();
                    }
                    else
                        ((IClientChannel)com).Close();
                }


            }
            #endregion
        }
    }
