/*
 * Declares the COM-visible interface, fixed by its Guid, that KEdParEv implements so COM clients
 * can log in, call generic and named server functions, run SQL and read the server date, passing
 * data as untyped object values.
 */
using System;
using System.Runtime.InteropServices;

namespace KEdParEvBD
{
    // Defines a custom interface marked as visible to COM.
    [ComVisible(true), Guid("4750D2CC-36B5-4990-95AD-A16307AABBDF")]
    public interface IKEdParEv
    {
        /// <summary>
        /// In KEdParEv this must be called first, because it creates the channel that every other
        /// member uses.
        /// </summary>
        void Set_Appserver(string server, string service);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int ExecRemoteFunction(string FunctionName, object pDataIn, out object pDataOut, out string pStError);

    }
}
