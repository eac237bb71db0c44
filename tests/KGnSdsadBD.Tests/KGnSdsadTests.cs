/*
 * Tests KGnSdsad against a StandInServer hosted in this process. Each test instance opens a host
 * on a fresh net.tcp port and connects a client to it; Dispose closes both. The server builds its
 * answers from the call's own input, for example by reversing an array, joining it with commas or
 * appending ".exe", so each assertion shows whether the client passed arguments and results
 * through intact. Some tests close or restart the host partway through to check how the client
 * handles a lost session.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using KGnSdsadBD;
using Xunit;

namespace KGnSdsadBD.Tests
{
    /// <summary>
    /// Each test gets its own stand-in server on a port of its own and a KGnSdsad connected to it.
    /// </summary>
    public class KGnSdsadTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each one increments this to a port of its
        /// own: the first gets 18731, the next 18732, and so on.
        /// </summary>
        static int lastPort = 18730;
        readonly string address = "net.tcp://127.0.0.1:" + Interlocked.Increment(ref lastPort);
        ServiceHost host;
        readonly KGnSdsad client = new KGnSdsad();

        public KGnSdsadTests()
        {
            // The host must be open before the client connects; both join address and "KGnSdsad"
            // into the same endpoint.
            host = KGnSdsadServer.StandInServer.Open(address, "KGnSdsad");
            client.Set_Appserver(address, "KGnSdsad");
        }

        /// <summary>
        /// For a lost session in Generic, the client's COMException message is the exception's type
        /// name followed directly by this text (see the Generic lost-session test).
        /// </summary>
        const string ReLogin = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// The server keeps the user for each session, and every call except ProgramLogin faults
        /// until this has run.
        /// </summary>
        void Login()
        {
            object dataOut;
            string error;
            Assert.Equal(0, client.ProgramLogin(new object[] { "ana", "pw" }, out dataOut, out error));
        }

        /// <summary>
        /// Closing the host drops all sessions. New sessions start with no user and no company, but
        /// ProviderData and ProviderParams are static and survive.
        /// </summary>
        void RestartServer()
        {
            host.Close();
            host = KGnSdsadServer.StandInServer.Open(address, "KGnSdsad");
        }

        /// <summary>
        /// xUnit calls this after every test, including tests that have already disposed the
        /// client, so a second Dispose must not throw.
        /// </summary>
        public void Dispose()
        {
            client.Dispose();
            host.Close();
        }

        [Fact]
        public void ProgramLogin_LogsInRefusesAnEmptyUserAndReportsALostServer()
        {
            object dataOut;
            string error;
            Assert.Equal(1, client.ProgramLogin(new object[] { "", "pw" }, out dataOut, out error));
            Assert.Equal("ProgramLogin: the user is empty", error);
            Assert.Equal(0, client.ProgramLogin(new object[] { "ana", "pw" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, dataOut);
            Assert.Equal("", error);

            // With the server gone, ProgramLogin still returns 0 but reports the failure in error
            // with dataOut 0, so callers must check error as well as the return value.
            host.Close();
            Assert.Equal(0, client.ProgramLogin(new object[] { "ana", "pw" }, out dataOut, out error));
            Assert.Equal(0, dataOut);
            Assert.NotEmpty(error);
        }

        [Fact]
        public void ProviderCalls_SaveReadAndListAProvidersRecordsAndParams()
        {
            Login();
            object owner = null;
            int errors;
            byte[] packet = { 1, 2, 3 };
            // The server returns null here, which reaches the caller as DBNull.Value.
            Assert.Equal(DBNull.Value, client.AS_ApplyUpdates("Clients", packet, 0, out errors, ref owner));
            Assert.Equal(0, errors);

            object parameters = new object[] { "a", 7 };
            int recs;
            // The server returns the saved Delta, stores the params and sets OwnerData to
            // CommandText; parameters comes back as "", while AS_GetParams below still joins the
            // stored {"a",7} into "a,7".
            Assert.Equal(packet, client.AS_GetRecords("Clients", -1, out recs, 0, "SELECT", ref parameters, ref owner));
            Assert.Equal(1, recs);
            Assert.Equal("SELECT", owner);
            Assert.Equal("", parameters);
            Assert.Equal("a,7", client.AS_GetParams("Clients", ref owner));
            // Contains rather than Equal, because the static ProviderData also holds providers
            // saved by other tests, such as "Orders" and "Stock".
            Assert.Contains("Clients", ((string)client.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void RequestCalls_ForwardTheirDataAndReturnTheServersAnswer()
        {
            Login();
            Assert.Equal("x,y", client.AS_DataRequest("Clients", new object[] { "x", "y" }));

            object owner = null;
            // The server copies RequestType into OwnerData and returns Row unchanged.
            Assert.Equal("row", client.AS_RowRequest("Clients", "row", 5, ref owner));
            Assert.Equal(5, owner);

            object parameters = null;
            // The server sets Params to CommandText and OwnerData to ProviderName.
            client.AS_Execute("Clients", "DELETE", ref parameters, ref owner);
            Assert.Equal("DELETE", parameters);
            Assert.Equal("Clients", owner);
        }

        [Fact]
        public void ServerCalls_ReturnWhatTheServerComputed()
        {
            Login();
            object dataOut;
            // The server returns the input's length, 3, and the input reversed.
            Assert.Equal(3, client.Generic(new object[] { "a", "b", "c" }, out dataOut));
            Assert.Equal(new object[] { "c", "b", "a" }, dataOut);
            // The server answers with its own DateTime.Now; a one-minute window allows for the
            // call's delay.
            Assert.InRange(client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            client.BuscarPathProgramaArreglo(new object[] { "nomina", "rmt" }, "", "A", "ana", out dataOut);
            Assert.Equal(new object[] { "nomina.exe", "rmt.exe" }, dataOut);
            Assert.Equal(2, client.GenerarRMT(new object[] { "2026", "12" }));

            // The company is stored for this session only; EjecutarSQL returns {company,
            // statement}.
            client.AsignaEmpresa(new object[] { "ACME" });
            string error;
            Assert.Equal(0, client.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "ACME", "SELECT 1" }, dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void ActualizarSalidas_ReachesTheServer()
        {
            Login();
            // ActualizarSalidas returns nothing, so the test captures the server's console log,
            // "operation [user] args". That works only because the host runs in this process. The
            // finally restores Console.Out even if the call throws.
            TextWriter console = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            try { client.ActualizarSalidas("NOMINA"); }
            finally { Console.SetOut(console); }
            Assert.Contains("ActualizarSalidas [ana] NOMINA", printed.ToString());
        }

        [Fact]
        public void ServerFaults_ReachTheCallerAsCOMExceptionWithTheServersText()
        {
            object owner = null, parameters = null;
            // A FaultException's text reaches the caller as the COMException message.
            Assert.Equal("BuscarFechaServidor: the session has not logged in",
                Assert.Throws<COMException>(() => client.BuscarFechaServidor()).Message);
            Login();
            Assert.Equal("AS_Execute: the command is empty",
                Assert.Throws<COMException>(() => client.AS_Execute("Clients", "", ref parameters, ref owner)).Message);
        }

        [Fact]
        public void DBNullInput_IsSentAsAnEmptyString()
        {
            Login();
            // DBNull is sent as "", so the server joins an empty string into "".
            Assert.Equal("", client.AS_DataRequest("Clients", DBNull.Value));
            object dataOut;
            // Generic(DBNull) gives 1 and {""}, so the server received a one-element array holding
            // "".
            Assert.Equal(1, client.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);

            object owner = null;
            int errors, recs;
            client.AS_ApplyUpdates("Orders", new byte[] { 9 }, 0, out errors, ref owner);
            object parameters = DBNull.Value;
            // A null CommandText comes back in owner as "", and a DBNull Params comes back as "".
            Assert.Equal(new byte[] { 9 }, client.AS_GetRecords("Orders", -1, out recs, 0, null, ref parameters, ref owner));
            Assert.Equal("", owner);
            Assert.Equal("", parameters);
            Assert.Equal("", client.AS_GetParams("Orders", ref owner));
        }

        [Fact]
        public void LostSession_DataCallsReconnectAndLogInAgain()
        {
            Login();
            object owner = null, parameters = null, dataOut;
            int errors, recs;
            client.AS_ApplyUpdates("Stock", new byte[] { 4 }, 0, out errors, ref owner);

            RestartServer();
            // The data is still there because ProviderData survives the restart. The new session
            // has no user, so success here means the client logged in again.
            Assert.Equal(new byte[] { 4 }, client.AS_GetRecords("Stock", -1, out recs, 0, "", ref parameters, ref owner));

            RestartServer();
            string error;
            // After the second restart the new session never got AsignaEmpresa, so company is
            // null.
            Assert.Equal(0, client.EjecutarSQL(new object[] { "SELECT 2" }, out dataOut, out error));
            Assert.Equal(new object[] { null, "SELECT 2" }, dataOut);
        }

        [Fact]
        public void LostSession_GenericFailsWithoutRetryAndDisposeDoesNotThrow()
        {
            Login();
            object dataOut;
            client.Generic(new object[] { "a" }, out dataOut);

            RestartServer();
            // The regex accepts any System.ServiceModel exception or a TimeoutException, followed
            // directly by ReLogin.
            string message = Assert.Throws<COMException>(() => client.Generic(new object[] { "a" }, out dataOut)).Message;
            Assert.Matches(@"^System\.(ServiceModel\.\w+|Timeout)Exception" + ReLogin + "$", message);
            client.Dispose();
        }

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            Login();
            // Dispose runs again after the test.
            client.Dispose();
            Assert.StartsWith("System.ObjectDisposedException",
                Assert.Throws<COMException>(() => client.BuscarFechaServidor()).Message);
        }
    }
}
