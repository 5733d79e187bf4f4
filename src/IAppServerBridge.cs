/*
 * Declares the COM-visible interface, under a fixed GUID, through which COM clients reach channel
 * setup, login and the other service calls. AppServerBridge implements it alongside
 * Midas.IAppServer.
 */
namespace ComBridge
{
    using System;
    using System.Runtime.InteropServices;

    [ComVisible(true), Guid("645A4F53-7E3C-4527-8283-8334782AD479")]
    public  interface  IAppServerBridge   
    {
        void Set_Appserver(String valueA, String valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out String p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);                 
    }
}
