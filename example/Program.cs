/*
 * Logs a user in to the application server through the bridge and, unless the login code is 1,
 * prints the server's date and the result of one SQL statement; args holds server, service, user
 * and statement, in that order.
 */
namespace Example
{
    using System;
    using ComBridge;

    /// <summary>
    /// Uses the bridge as an early-bound COM client would: Example SERVER SERVICE USER STATEMENT.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            AppServerBridge vBridge = new AppServerBridge();
            IAppServerBridge vCliente = vBridge;
            vCliente.Set_Appserver(args[0], args[1]);
            object vDatOut;
            string vTxtError;
            int vRetorno = vCliente.ProgramLogin(new object[] { args[2] }, out vDatOut, out vTxtError);
            Console.WriteLine("ProgramLogin: " + vRetorno + " " + vTxtError);
            if (vRetorno != 1)
            {
                Console.WriteLine("BuscarFechaServidor: " + vCliente.BuscarFechaServidor());
                vRetorno = vCliente.EjecutarSQL(new object[] { args[3] }, out vDatOut, out vTxtError);
                Console.WriteLine("EjecutarSQL: " + vRetorno + " [" + string.Join(", ", (object[])vDatOut) + "] " + vTxtError);
            }
            vBridge.Dispose();
        }
    }
}
