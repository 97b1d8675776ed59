using System;
using System.Runtime.InteropServices;
using Midas;
using Xunit;

namespace KNmContiBD.Tests
{
    public class KNmContiTests : IClassFixture<Server>
    {
        readonly Server server;

        public KNmContiTests(Server server)
        {
            this.server = server;
        }

        static KNmConti Connect(Server server)
        {
            KNmConti conti = new KNmConti();
            conti.Set_Appserver("localhost", server.Port.ToString());
            return conti;
        }

        static KNmConti Login(Server server)
        {
            KNmConti conti = Connect(server);
            Assert.Equal(0, conti.ProgramLogin(new object[] { "admin", "clave" }, out _, out _));
            return conti;
        }

        [Fact]
        public void ProgramLogin_logs_in_and_answers_the_data()
        {
            using KNmConti conti = Connect(server);
            Assert.Equal(0, conti.ProgramLogin(new object[] { "admin", "clave" }, out object dataOut, out string error));
            Assert.Equal(new object[] { "admin", "clave" }, dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void ProgramLogin_refuses_an_empty_user()
        {
            using KNmConti conti = Connect(server);
            Assert.Equal(1, conti.ProgramLogin(new object[] { "" }, out _, out string error));
            Assert.Equal("Usuario vacío", error);
            using KNmConti unreachable = new KNmConti();
            // Nothing is expected to listen on port 1, so this checks that a failed connection is
            // reported as return code 1 with an error naming the address, not as an exception.
            unreachable.Set_Appserver("localhost", "1");
            Assert.Equal(1, unreachable.ProgramLogin(new object[] { "admin", "clave" }, out _, out error));
            Assert.Contains("localhost:1", error);
        }

        [Fact]
        public void IAppServer_reads()
        {
            using KNmConti conti = Login(server);
            IAppServer appServer = conti;
            object ownerData = "owner", parameters = new object[] { "p1" };
            // Server passes Clientes and Pedidos after the port, and Main joins them with commas.
            Assert.Equal("Clientes,Pedidos", appServer.AS_GetProviderNames());
            Assert.Equal(new object[] { "Clientes", "owner" }, appServer.AS_GetParams("Clientes", ref ownerData));
            Assert.Equal(new object[] { "Clientes", 10, 2, "SELECT", new object[] { "p1" }, "owner" },
                appServer.AS_GetRecords("Clientes", 10, out int recsOut, 2, "SELECT", ref parameters, ref ownerData));
            Assert.Equal(10, recsOut);
            // Although the server echoed ["p1"], the client is expected to hand back an empty
            // string in the ref Params of AS_GetRecords.
            Assert.Equal("", parameters);
            Assert.Equal(new object[] { "Clientes", "fila", 1, "owner" }, appServer.AS_RowRequest("Clientes", "fila", 1, ref ownerData));
            Assert.Equal(new object[] { "Clientes", new object[] { "d" } }, appServer.AS_DataRequest("Clientes", new object[] { "d" }));
        }

        [Fact]
        public void IAppServer_writes()
        {
            using KNmConti conti = Login(server);
            IAppServer appServer = conti;
            object ownerData = "owner", parameters = new object[] { "p1" };
            Assert.Equal(DBNull.Value, appServer.AS_ApplyUpdates("Clientes", "delta", 5, out int errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
            appServer.AS_Execute("Clientes", "UPDATE", ref parameters, ref ownerData);
            // Unlike AS_GetRecords, AS_Execute is expected to leave both ref arguments as they
            // were.
            Assert.Equal(new object[] { "p1" }, parameters);
            Assert.Equal("owner", ownerData);
            // AS_Execute returns nothing, so the server's log line, where Text quotes strings and
            // brackets arrays, is the proof that the call and its arguments arrived.
            server.AssertPrinted("AS_Execute(\"Clientes\", \"UPDATE\", [\"p1\"], \"owner\")");
        }

        [Fact]
        public void DBNull_and_null_inputs_are_sent_as_an_empty_string()
        {
            using KNmConti conti = Login(server);
            IAppServer appServer = conti;
            object ownerData = "owner", parameters = DBNull.Value;
            // A null CommandText is expected to arrive as "" and a DBNull Params as the
            // one-element array [""], because the server's Params is an object[].
            Assert.Equal(new object[] { "Clientes", 10, 0, "", new object[] { "" }, "owner" },
                appServer.AS_GetRecords("Clientes", 10, out _, 0, null, ref parameters, ref ownerData));
            Assert.Equal("", parameters);
            Assert.Equal(new object[] { "Clientes", new object[] { "" } }, appServer.AS_DataRequest("Clientes", DBNull.Value));
            // Generic echoes pDataIN, so dataOut shows that DBNull was sent as [""].
            conti.Generic(DBNull.Value, out object dataOut);
            Assert.Equal(new object[] { "" }, dataOut);
        }

        [Fact]
        public void Generic_round_trip()
        {
            using KNmConti conti = Login(server);
            Assert.Equal(0, conti.Generic(new object[] { "a", 1 }, out object dataOut));
            Assert.Equal(new object[] { "a", 1 }, dataOut);
        }

        [Fact]
        public void BuscarFechaServidor_gives_the_server_date()
        {
            using KNmConti conti = Login(server);
            Assert.True(Math.Abs((conti.BuscarFechaServidor() - DateTime.Now).TotalMinutes) < 1);
        }

        [Fact]
        public void ActualizarSalidas_reaches_the_server()
        {
            using KNmConti conti = Login(server);
            conti.ActualizarSalidas("PROG1");
            server.AssertPrinted("ActualizarSalidas(\"PROG1\")");
        }

        [Fact]
        public void BuscarPathProgramaArreglo_answers()
        {
            using KNmConti conti = Login(server);
            conti.BuscarPathProgramaArreglo(new object[] { "P1", "P2" }, "params", "A", "admin", out object dataOut);
            Assert.Equal(new object[] { "P1", "P2" }, dataOut);
            server.AssertPrinted("BuscarPathProgramaArreglo([\"P1\", \"P2\"], \"params\", \"A\", \"admin\")");
        }

        [Fact]
        public void GenerarRMT_reaches_the_server()
        {
            using KNmConti conti = Login(server);
            Assert.Equal(0, conti.GenerarRMT(new object[] { "rmt" }));
            server.AssertPrinted("GenerarRMT([\"rmt\"])");
        }

        [Fact]
        public void AsignaEmpresa_reaches_the_server()
        {
            using KNmConti conti = Login(server);
            conti.AsignaEmpresa(new object[] { "EMP1" });
            server.AssertPrinted("AsignaEmpresa([\"EMP1\"])");
        }

        [Fact]
        public void EjecutarSQL_answers()
        {
            using KNmConti conti = Login(server);
            Assert.Equal(0, conti.EjecutarSQL(new object[] { "SELECT 1" }, out object dataOut, out string error));
            Assert.Equal(new object[] { "SELECT 1" }, dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void Procedimientos_answers()
        {
            using KNmConti conti = Login(server);
            Assert.Equal(0, conti.Procedimientos(new object[] { "SP1" }, out object dataOut, out _));
            Assert.Equal(new object[] { "SP1" }, dataOut);
        }

        [Fact]
        public void ValidarLicencia_is_refused()
        {
            using KNmConti conti = Login(server);
            Assert.Equal(1, conti.ValidarLicencia(new object[] { "KACTUS" }, out object dataOut, out string error));
            Assert.Equal("Licencia no válida", error);
            Assert.Empty((object[])dataOut);
        }

        [Fact]
        public void NotificarMail_answers()
        {
            using KNmConti conti = Login(server);
            Assert.Equal(0, conti.NotificarMail(new object[] { "mail" }, out object dataOut, out _));
            Assert.Equal(new object[] { "mail" }, dataOut);
        }

        [Fact]
        public void IntegAthenea_answers()
        {
            using KNmConti conti = Login(server);
            Assert.Equal(0, conti.IntegAthenea(new object[] { "athenea" }, out object dataOut, out _));
            Assert.Equal(new object[] { "athenea" }, dataOut);
        }

        [Fact]
        public void A_call_before_the_login_fails_with_the_server_message()
        {
            using KNmConti conti = Connect(server);
            COMException error = Assert.Throws<COMException>(() => conti.Generic(new object[] { "a" }, out _));
            Assert.Equal("La sesión no ha hecho ProgramLogin", error.Message);
        }

        [Fact]
        public void A_call_after_Dispose_fails()
        {
            // Not wrapped in using, because Dispose is the step under test and the call afterwards
            // must throw.
            KNmConti conti = Login(server);
            conti.Dispose();
            Assert.Throws<COMException>(() => conti.Generic(new object[] { "a" }, out _));
        }

        [Fact]
        public void After_a_lost_session_the_call_logs_in_again_and_answers()
        {
            using Server own = new Server();
            using KNmConti conti = Login(own);
            // The new process starts with fresh sessions in which logged is false, so the client's
            // old session is gone.
            own.Restart();
            Assert.Equal(0, conti.EjecutarSQL(new object[] { "SELECT 1" }, out object dataOut, out _));
            Assert.Equal(new object[] { "SELECT 1" }, dataOut);
            // Restart cleared the log, so this line can only come from the new server: the client
            // is expected to repeat ProgramLogin with its first login's data before answering
            // EjecutarSQL.
            own.AssertPrinted("ProgramLogin([\"admin\", \"clave\"])");
        }

        [Fact]
        public void After_a_lost_session_Generic_fails_with_the_inactivity_message()
        {
            using Server own = new Server();
            KNmConti conti = Login(own);
            own.Restart();
            // Unlike EjecutarSQL, Generic is expected not to log in again but to fail with a
            // message about inactivity.
            COMException error = Assert.Throws<COMException>(() => conti.Generic(new object[] { "a" }, out _));
            Assert.Contains("tiempo de inactividad", error.Message);
        }
    }
}
