// Does the Delphi client's part with the COM object: KEdParEvExample SERVER SERVICE USER PROVIDER [VALUE...]
using System;
using System.Linq;
using System.Runtime.InteropServices;
using KEdParEvBD;

namespace KEdParEvExample
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            KEdParEv server = new KEdParEv();
            try
            {
                // args[0] is the server, a host with its port, and args[1] is the service name;
                // the login and every call below go to that service.
                server.Set_Appserver(args[0], args[1]);
                object dataOut;
                string error;
                // A return of 1 is a refused login with its reason in error; the code checks only
                // for 1, so any other value goes on to the calls.
                if (server.ProgramLogin(new object[] { args[2] }, out dataOut, out error) == 1)
                {
                    Console.WriteLine(error);
                    return;
                }
                int errorCount;
                object ownerData = null;
                // Every argument after the fourth is sent as one row of the provider named by
                // args[3]; ownerData is passed by ref and then carried into AS_GetRecords.
                server.AS_ApplyUpdates(args[3], args.Skip(4).ToArray<object>(), 0, out errorCount, ref ownerData);
                int recsOut;
                object parameters = DBNull.Value;
                // A count of -1 asks for every row, and the cast to object[] lets each row print
                // on its own line.
                object[] records = (object[])server.AS_GetRecords(args[3], -1, out recsOut, 0, "", ref parameters, ref ownerData);
                foreach (object record in records)
                    Console.WriteLine(record);
                Console.WriteLine("RecsOut: " + recsOut);
                Console.WriteLine("Fecha del servidor: " + server.BuscarFechaServidor());
            }
            catch (COMException ex)
            {
                Console.WriteLine("Error: " + ex.Message);
            }
            finally
            {
                // Runs also after the early return on a refused login and after a COMException, so
                // the client is disposed on every path.
                server.Dispose();
            }
        }
    }
}
