using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KGnNomenBD;
using KGnNomenServer;
using Xunit;

// Each test drives a real KGnNomen joined by Set_Appserver to the stand-in service, hosted here on
// a free localhost port. The stand-in's records are shared, so each test uses its own provider.
public class KGnNomenTests : IDisposable
{
    const string User = "admin", Password = "secreto";
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own port, host and
    /// KGnNomen.
    /// </summary>
    readonly int port = FreePort();
    readonly KGnNomen nomen = new KGnNomen();
    /// <summary>
    /// The same object as nomen, reached through the interface; it is assigned in the constructor.
    /// </summary>
    readonly Midas.IAppServer appServer;
    ServiceHost host;
    /// <summary>
    /// Passed by ref to every AS_* call and starts out null.
    /// </summary>
    object ownerData;

    public KGnNomenTests()
    {
        host = KGnNomenService.Open(port, User, Password);
        appServer = nomen;
        Connect();
    }

    public void Dispose()
    {
        nomen.Dispose();
        // Abort tears the host down at once, without waiting for open sessions to close.
        host.Abort();
    }

    static int FreePort()
    {
        // Port 0 makes the system pick a free port; the listener is stopped again so the service
        // can bind that port.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// The host:port and path match the endpoint that KGnNomenService.Open builds.
    /// </summary>
    void Connect() => nomen.Set_Appserver("localhost:" + port, "KGnNomenWCF");

    int Login(string password, out object dataOut, out string error) =>
        nomen.ProgramLogin(new object[] { User, password }, out dataOut, out error);

    void Login() => Assert.Equal(0, Login(Password, out _, out _));

    // The stand-in goes away and comes back on the same port: the session is lost.
    void Restart(string password)
    {
        host.Abort();
        // Reopening with another password makes any later re-login by the client fail.
        host = KGnNomenService.Open(port, User, password);
    }

    void Add(string provider, string delta)
    {
        // The service returns null here, but the test expects the client to hand back
        // DBNull.Value.
        Assert.Equal(DBNull.Value, appServer.AS_ApplyUpdates(provider, delta, -1, out int errors, ref ownerData));
        Assert.Equal(0, errors);
    }

    object GetRecords(string provider, int count, out int recsOut, string commandText, ref object parameters) =>
        appServer.AS_GetRecords(provider, count, out recsOut, 0, commandText, ref parameters, ref ownerData);

    [Fact]
    public void ProgramLoginReturnsTheUserOrTheRefusal()
    {
        Assert.Equal(1, Login("mala", out object dataOut, out string error));
        Assert.Equal("Usuario o clave no válidos", error);
        Assert.Equal(0, Login(Password, out dataOut, out error));
        Assert.Equal(new object[] { User }, dataOut);
    }

    [Fact]
    public void ApplyUpdatesAddsTheRecords()
    {
        Login();
        Add("Aplicar", "uno\ndos");
        object parameters = DBNull.Value;
        // Count -1 takes every record, and the test expects a null CommandText to match all of
        // them.
        Assert.Equal("uno\ndos", GetRecords("Aplicar", -1, out int recsOut, null, ref parameters));
    }

    [Fact]
    public void GetRecordsHonoursCountAndCommandText()
    {
        Login();
        Add("Leer", "ana\nluis\nanabel");
        object parameters = DBNull.Value;
        // Take(2) keeps the first two in stored order, so "anabel" is left out.
        Assert.Equal("ana\nluis", GetRecords("Leer", 2, out int recsOut, null, ref parameters));
        Assert.Equal(2, recsOut);
        // A DBNull.Value Params is expected to come back as a one-element array holding an empty
        // string, while a given array comes back unchanged.
        Assert.Equal(new object[] { "" }, parameters);
        parameters = new object[] { "p" };
        Assert.Equal("ana\nanabel", GetRecords("Leer", -1, out recsOut, "ana", ref parameters));
        Assert.Equal(2, recsOut);
        Assert.Equal(new object[] { "p" }, parameters);
    }

    [Fact]
    public void GetProviderNamesListsTheProviders()
    {
        Login();
        Add("Nombres", "x");
        // Contains is used because the names are comma-joined and include providers added by other
        // tests.
        Assert.Contains("Nombres", ((string)appServer.AS_GetProviderNames()).Split(','));
    }

    [Fact]
    public void DataRequestCountsTheMatches()
    {
        Login();
        // Splitting "ab\nb\n" gives "ab", "b" and "", so "b" matches 2 records. A DBNull.Value
        // request is expected to match all 3.
        Add("Pedir", "ab\nb\n");
        Assert.Equal(2, appServer.AS_DataRequest("Pedir", new object[] { "b" }));
        Assert.Equal(3, appServer.AS_DataRequest("Pedir", DBNull.Value));
    }

    [Fact]
    public void GetParamsCountsTheRecords()
    {
        Login();
        Add("Parametros", "a\nb\nc");
        Assert.Equal(3, appServer.AS_GetParams("Parametros", ref ownerData));
    }

    [Fact]
    public void RowRequestFindsTheRow()
    {
        Login();
        Add("Fila", "10;ana\n20;luis");
        // The match is by prefix: "20" finds "20;luis", and "30" finds nothing, which gives null.
        Assert.Equal("20;luis", appServer.AS_RowRequest("Fila", "20", 0, ref ownerData));
        Assert.Null(appServer.AS_RowRequest("Fila", "30", 0, ref ownerData));
    }

    [Fact]
    public void ExecuteReturnsTheCountRemoved()
    {
        Login();
        Add("Ejecutar", "ana\nluis\nanabel");
        object parameters = null;
        appServer.AS_Execute("Ejecutar", "ana", ref parameters, ref ownerData);
        // Both "ana" and "anabel" contain "ana", so 2 are removed and only "luis" is left.
        Assert.Equal(2, parameters);
        Assert.Equal(1, appServer.AS_GetParams("Ejecutar", ref ownerData));
    }

    [Fact]
    public void GenericSeesTheCompany()
    {
        Login();
        nomen.AsignaEmpresa(new object[] { "EMP01" });
        // The service prepends the company set by AsignaEmpresa and returns the input length.
        Assert.Equal(2, nomen.Generic(new object[] { "a", "b" }, out object dataOut));
        Assert.Equal(new object[] { "EMP01", "a", "b" }, dataOut);
        // DBNull.Value input is expected to arrive as one empty string.
        Assert.Equal(1, nomen.Generic(DBNull.Value, out dataOut));
        Assert.Equal(new object[] { "EMP01", "" }, dataOut);
    }

    [Fact]
    public void BuscarFechaServidorReturnsTheServerDate()
    {
        Login();
        // A one-minute window either way, since client and service share a clock.
        Assert.InRange(nomen.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
    }

    [Fact]
    public void ActualizarSalidasReachesTheServer()
    {
        Login();
        // Passes as long as the call raises nothing.
        nomen.ActualizarSalidas("NOM001");
    }

    [Fact]
    public void BuscarPathProgramaArregloBuildsEachPath()
    {
        Login();
        nomen.BuscarPathProgramaArreglo(new object[] { "nomina", "reportes" }, "/p", "A", User, out object dataOut);
        // Each program name gets ".exe " and the parameter string appended.
        Assert.Equal(new object[] { "nomina.exe /p", "reportes.exe /p" }, dataOut);
    }

    [Fact]
    public void GenerarRMTReturnsTheServerResult()
    {
        Login();
        Assert.Equal(3, nomen.GenerarRMT(new object[] { "2026", "12", "1" }));
    }

    [Fact]
    public void EjecutarSQLReturnsTheResultOrTheError()
    {
        Login();
        Assert.Equal(0, nomen.EjecutarSQL(new object[] { "SELECT 1" }, out object dataOut, out string error));
        Assert.Equal(new object[] { "SELECT 1" }, dataOut);
        Assert.Equal(1, nomen.EjecutarSQL(new object[] { "" }, out dataOut, out error));
        Assert.Equal("Sentencia vacía", error);
    }

    [Fact]
    public void AServiceFaultReachesTheCallerAsCOMException()
    {
        object parameters = DBNull.Value;
        // With no login the service faults with "Sesión no iniciada"; the test expects that
        // message inside a COMException.
        COMException error = Assert.Throws<COMException>(() => GetRecords("Leer", -1, out int recsOut, "", ref parameters));
        Assert.Equal("Sesión no iniciada", error.Message);
    }

    [Fact]
    public void ALostSessionIsRebuiltAndTheCallRetried()
    {
        Login();
        Add("Reconectar", "ana");
        // After each restart the next call meets a lost session. The test expects AS_GetRecords,
        // AS_ApplyUpdates and EjecutarSQL each to log in again and retry. The static records
        // survive, so "ana" plus "luis" gives 2.
        Restart(Password);
        object parameters = DBNull.Value;
        Assert.Equal("ana", GetRecords("Reconectar", -1, out int recsOut, "", ref parameters));
        Restart(Password);
        Assert.Equal(DBNull.Value, appServer.AS_ApplyUpdates("Reconectar", "luis", -1, out int errors, ref ownerData));
        Restart(Password);
        Assert.Equal(0, nomen.EjecutarSQL(new object[] { "SELECT 1" }, out object dataOut, out string error));
        Assert.Equal(2, appServer.AS_GetParams("Reconectar", ref ownerData));
    }

    [Fact]
    public void ALostSessionIsReportedWhereNoReconnectIsMade()
    {
        Login();
        Restart(Password);
        // Generic is expected to report the lost session instead of reconnecting.
        COMException lost = Assert.Throws<COMException>(() => nomen.Generic(new object[] { "a" }, out object dataOut));
        Assert.Contains("El tiempo de inactividad ha sido superado", lost.Message);

        // Connect rebuilds the channel before the next case.
        Connect();
        Login();
        Restart(Password);
        // ProgramLogin over a lost session is still expected to return 0, with 0 as data out and a
        // non-empty message.
        Assert.Equal(0, Login(Password, out object loginOut, out string reason));
        Assert.Equal(0, loginOut);
        Assert.NotEmpty(reason);

        Connect();
        Login();
        Restart("otra");
        object parameters = DBNull.Value;
        // The retry's re-login is refused by the new password, and the refusal message is expected
        // as a COMException.
        COMException refused = Assert.Throws<COMException>(() => GetRecords("Leer", -1, out int recsOut, "", ref parameters));
        Assert.Equal("Usuario o clave no válidos", refused.Message);
    }

    [Fact]
    public void DisposeClosesTheChannel()
    {
        Login();
        nomen.Dispose();
        // Once disposed, any call is expected to fail with a COMException.
        Assert.Throws<COMException>(() => nomen.BuscarFechaServidor());
    }
}
