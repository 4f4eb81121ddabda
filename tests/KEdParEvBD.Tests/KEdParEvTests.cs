/*
 * Tests the KEdParEv client against a KactusServer process that KactusServerFixture runs once for
 * the whole class, checking both what each call returns and what the server prints. Conectar
 * points a client at the fixture's address and the KEdParEv service, and Ingresar adds a login
 * that must succeed. Leer and Agregar wrap AS_GetRecords and AS_ApplyUpdates together with their
 * checks. Because the fixture is shared, providers stored by one test stay in the server until a
 * restart, and Output keeps the text of every run.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KEdParEvBD.Tests
{
    // Each test uses KEdParEv as the Delphi client does: Set_Appserver, ProgramLogin, then the call.
    public class KEdParEvTests : IClassFixture<KactusServerFixture>
    {
        /// <summary>
        /// Shared by all tests in the class, so Stop and Start here affect the others too.
        /// </summary>
        private readonly KactusServerFixture server;

        public KEdParEvTests(KactusServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Only names the server; calls made before ProgramLogin fault with "Sesion sin ingreso",
        /// as Faults_LleganComoCOMException checks.
        /// </summary>
        private KEdParEv Conectar()
        {
            KEdParEv cliente = new KEdParEv();
            cliente.Set_Appserver(server.Server, "KEdParEv");
            return cliente;
        }

        private KEdParEv Ingresar(string usuario)
        {
            KEdParEv cliente = Conectar();
            object dataOut;
            string error;
            Assert.Equal(0, cliente.ProgramLogin(new object[] { usuario }, out dataOut, out error));
            // The server sends the user back as the only element of pDataOUT.
            Assert.Equal(new object[] { usuario }, dataOut);
            return cliente;
        }

        private static object[] Leer(KEdParEv cliente, string proveedor, out int recsOut)
        {
            object parametros = DBNull.Value;
            object ownerData = null;
            // A count of -1 makes the server return every stored row.
            object registros = cliente.AS_GetRecords(proveedor, -1, out recsOut, 0, null, ref parametros, ref ownerData);
            // The DBNull.Value passed in as the parameters is expected to come back as an empty
            // string.
            Assert.Equal("", parametros);
            return (object[])registros;
        }

        private static void Agregar(KEdParEv cliente, string proveedor, params object[] filas)
        {
            int errorCount;
            object ownerData = null;
            // The server returns null and always sets ErrorCount to 0, while the client is
            // expected to hand back DBNull.Value.
            Assert.Equal(DBNull.Value, cliente.AS_ApplyUpdates(proveedor, filas, 0, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
        }

        [Fact]
        public void ProgramLogin_IngresaYRechazaUsuarioVacio()
        {
            Ingresar("ana");
            Assert.Contains("ProgramLogin ana", server.Output);

            KEdParEv cliente = Conectar();
            object dataOut;
            string error;
            // An empty first element is refused with 1 and the reason in error.
            Assert.Equal(1, cliente.ProgramLogin(new object[] { "" }, out dataOut, out error));
            Assert.Equal("Usuario requerido", error);
        }

        [Fact]
        public void AppServer_GuardaYLeeProveedores()
        {
            KEdParEv cliente = Ingresar("ana");
            Agregar(cliente, "EMPLEADOS", "Ana", "Luis");
            int recsOut;
            // The server creates EMPLEADOS on the first update and appends rows in order, so they
            // come back as added.
            Assert.Equal(new object[] { "Ana", "Luis" }, Leer(cliente, "EMPLEADOS", out recsOut));
            Assert.Equal(2, recsOut);

            object ownerData = null;
            // Row is an index into the stored list, so 1 gives the second row, "Luis".
            Assert.Equal("Luis", cliente.AS_RowRequest("EMPLEADOS", 1, 0, ref ownerData));
            // AS_GetParams gives the provider name and its row count, here the 2 rows added above.
            Assert.Equal(new object[] { "EMPLEADOS", 2 }, cliente.AS_GetParams("EMPLEADOS", ref ownerData));
            // The names come joined by commas; other tests' providers may be in the list too,
            // hence the split and Contains.
            Assert.Contains("EMPLEADOS", ((string)cliente.AS_GetProviderNames()).Split(','));
            // The server echoes Data; the DBNull.Value sent is expected back as an array holding
            // one empty string.
            Assert.Equal(new object[] { "" }, cliente.AS_DataRequest("EMPLEADOS", DBNull.Value));

            object parametros = "";
            cliente.AS_Execute("EMPLEADOS", "DELETE", ref parametros, ref ownerData);
            // AS_Execute only prints its provider and command, so the check reads the server's
            // output.
            Assert.Contains("AS_Execute EMPLEADOS DELETE", server.Output);
        }

        [Fact]
        public void KEdParEv_LlamaAlServidor()
        {
            KEdParEv cliente = Ingresar("ana");
            object dataOut;
            string error;
            Assert.Equal(2, cliente.Generic(new object[] { "a", 1 }, out dataOut));
            Assert.Equal(new object[] { "a", 1 }, dataOut);
            // DBNull.Value is expected to give 1 and { "" }, as a one-element array would.
            Assert.Equal(1, cliente.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);

            // The server returns its own DateTime.Now, and it runs on this machine, so a minute
            // either way is plenty.
            Assert.InRange(cliente.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));

            cliente.ActualizarSalidas("NOM01");
            Assert.Contains("ActualizarSalidas NOM01", server.Output);

            // The server appends ".exe" to each program code and ignores the other three
            // arguments.
            cliente.BuscarPathProgramaArreglo(new object[] { "NOM01", "NOM02" }, "", "A", "ana", out dataOut);
            Assert.Equal(new object[] { "NOM01.exe", "NOM02.exe" }, dataOut);

            Assert.Equal(3, cliente.GenerarRMT(new object[] { 1, 2, 3 }));

            cliente.AsignaEmpresa(new object[] { "EMP1" });
            Assert.Contains("AsignaEmpresa EMP1", server.Output);

            Assert.Equal(0, cliente.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1" }, dataOut);
            Assert.Equal("", error);

            // The function name comes back first, followed by the data sent.
            Assert.Equal(0, cliente.ExecRemoteFunction("CALCULAR", new object[] { 5 }, out dataOut, out error));
            Assert.Equal(new object[] { "CALCULAR", 5 }, dataOut);
        }

        [Fact]
        public void Faults_LleganComoCOMException()
        {
            KEdParEv cliente = Conectar();
            object dataOut;
            // The reason of the server's FaultException is expected as the COMException message.
            Assert.Equal("Sesion sin ingreso", Assert.Throws<COMException>(() => cliente.Generic(new object[] { 1 }, out dataOut)).Message);

            cliente = Ingresar("ana");
            int recsOut;
            // NADA is never created, so reading it faults.
            Assert.Equal("Proveedor no existe: NADA", Assert.Throws<COMException>(() => Leer(cliente, "NADA", out recsOut)).Message);
        }

        [Fact]
        public void SesionCaida_SeReabreEIngresaDeNuevo()
        {
            // This test logs in as "luis", which no other test uses, so the counts of
            // "ProgramLogin luis" below come from this test only.
            KEdParEv cliente = Ingresar("luis");
            server.Stop();
            server.Start();

            object dataOut;
            string error;
            // A restart loses the server's session, yet the call is expected to succeed, with the
            // client logging in again; that gives a second "ProgramLogin luis".
            Assert.Equal(0, cliente.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1" }, dataOut);
            Assert.Equal(2, server.Count("ProgramLogin luis"));

            server.Stop();
            server.Start();
            // The new process starts with no providers, so RECONEXION holds only this row.
            Agregar(cliente, "RECONEXION", "fila");
            int recsOut;
            Assert.Equal(new object[] { "fila" }, Leer(cliente, "RECONEXION", out recsOut));
            Assert.Equal(3, server.Count("ProgramLogin luis"));

            server.Stop();
            try
            {
                // With the server down the call must fail; the finally restarts the server so that
                // later tests still have one.
                Assert.Throws<COMException>(() => cliente.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            }
            finally
            {
                server.Start();
            }
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            KEdParEv cliente = Ingresar("ana");
            cliente.Dispose();
            // Unlike after a restart, a disposed client is expected to fail rather than reconnect.
            Assert.Throws<COMException>(() => cliente.BuscarFechaServidor());
        }
    }
}
