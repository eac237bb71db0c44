/*
 * Declares the COM-visible contract that COM clients call. Set_Appserver selects the server; after
 * that, login, generic data exchange, server date, SQL execution and other service operations take
 * and return loosely typed object values.
 */
using System;
using System.Runtime.InteropServices;



namespace KGnSdsadBD
    {
    #region IInterface
    [ComVisible(true), Guid("224CC1F1-B71A-4D24-9BD7-E9E4E6E6E41C")]
        public interface IKGnSdsad
        {
        /// <summary>
        /// Call this first, because the implementation creates its service channel here.
        /// </summary>
        void Set_Appserver(string address, string service);
    #region WCF service methods
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

    #endregion
    }
    #endregion
    }
