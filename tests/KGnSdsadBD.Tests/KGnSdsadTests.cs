using System;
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
        static int lastPort = 18730;
        readonly string address = "net.tcp://127.0.0.1:" + Interlocked.Increment(ref lastPort);
        ServiceHost host;
        readonly KGnSdsad client = new KGnSdsad();

        public KGnSdsadTests()
        {
            host = KGnSdsadServer.StandInServer.Open(address, "KGnSdsad");
            client.Set_Appserver(address, "KGnSdsad");
        }

        public void Dispose()
        {
            client.Dispose();
            host.Close();
        }

        [Fact]
        public void ProgramLogin_LogsInAUserAndRefusesAnEmptyOne()
        {
            object dataOut;
            string error;
            Assert.Equal(1, client.ProgramLogin(new object[] { "", "pw" }, out dataOut, out error));
            Assert.Equal("ProgramLogin: the user is empty", error);
            Assert.Equal(0, client.ProgramLogin(new object[] { "ana", "pw" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, dataOut);
            Assert.Equal("", error);
        }
    }
}
