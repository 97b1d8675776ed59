/*
 * Declares the COM-visible interface that KNmConti implements alongside IAppServer. COM clients
 * bind to it by its fixed Guid, so member order and signatures form its binary contract.
 */
using System;
using KactusDiscovery;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmContiBD.ServiceReference;

namespace KNmContiBD
{
    #region Interfaz
    [ComVisible(true), Guid("30BBD2D9-8934-494F-A55F-B390EC82BFF1")]
    public interface IKNmConti
    {
        /// <summary>
        /// Must be called before any other member, because it creates the channel that every other
        /// call uses.
        /// </summary>
        void Set_Appserver(String valueA, String valueB);
        Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError);
        Int32 Generic(Object pDataIN, out Object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        Int32 EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError);
        Int32 Procedimientos(Object pDataIn, out Object pDataOut, out String pStError);
        int ValidarLicencia(object pDataIn, out object pDataOut, out String pStError);
        int NotificarMail(Object pDataIn, out Object pDataOut, out string pStError);
        int IntegAthenea(Object pDataIn, out Object pDataOut, out string pStError);  
    }
    #endregion
}
