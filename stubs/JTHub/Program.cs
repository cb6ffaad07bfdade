// STAND-IN for JTHub, the SignalR server that commands the trays; the real one is not in this
// repository. It keeps the connected trays and the printers they send, and lets a person send
// GetPrinters and RawPrint to a tray over plain HTTP. Start it with
//   dotnet run --project stubs/JTHub -- --urls http://127.0.0.1:5080 [--MessageVersion 4]
// and give the tray the address http://127.0.0.1:5080/JTHub.
using System.Collections.Concurrent;
using JTHubAndTrayInterfaces;
using Microsoft.AspNetCore.SignalR;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSignalR();
var app = builder.Build();

app.MapHub<JTHub>("/JTHub");

app.MapGet("/trays", () => JTHub.Trays.Values.Select(t => t.Connection));

app.MapPost("/trays/{trayKey}/getprinters", async (string trayKey, bool fetch, int maxWaitSeconds, IHubContext<JTHub> hub) =>
{
    string? connectionId = JTHub.FindConnectionId(trayKey);
    if (connectionId == null) return Results.NotFound();
    await hub.Clients.Client(connectionId).SendAsync("GetPrinters", fetch, maxWaitSeconds);
    return Results.Accepted();
});

app.MapGet("/trays/{trayKey}/printers", (string trayKey) =>
{
    string? connectionId = JTHub.FindConnectionId(trayKey);
    return connectionId == null ? Results.NotFound() : Results.Ok(JTHub.Trays[connectionId].Printers);
});

// The body is the raw command. Without a printer name the tray gets RawPrint with a null request.
app.MapPost("/trays/{trayKey}/rawprint", async (string trayKey, string? printer, int? copies, HttpRequest request, IHubContext<JTHub> hub) =>
{
    string? connectionId = JTHub.FindConnectionId(trayKey);
    if (connectionId == null) return Results.NotFound();
    string rawCommand = await new StreamReader(request.Body).ReadToEndAsync();
    RawPrintRequest? printRequest = printer == null ? null : new RawPrintRequest(new Printer { PrinterName = printer }, copies ?? 1, rawCommand);
    await hub.Clients.Client(connectionId).SendAsync("RawPrint", printRequest);
    return Results.Accepted();
});

app.Run();

class TrayState
{
    public required CurrentTrayConnection Connection { get; init; }
    public List<Printer> Printers { get; set; } = new();
}

class JTHub(IConfiguration configuration) : Hub
{
    public static readonly ConcurrentDictionary<string, TrayState> Trays = new();

    public static string? FindConnectionId(string trayKey) =>
        Trays.FirstOrDefault(t => t.Value.Connection.UniqueTrayId == trayKey).Key;

    public override async Task OnConnectedAsync()
    {
        HttpContext http = Context.GetHttpContext()!;
        var query = http.Request.Query;
        var connection = new CurrentTrayConnection
        {
            UniqueTrayId = query[Constants.CONST_QUERYSTRING_UNIQUETRAYKEY].ToString(),
            WindowsUserName = query[Constants.CONST_QUERYSTRING_WINDOWSUSERNAME].ToString(),
            MachineName = query[Constants.CONST_QUERYSTRING_MACHINENAME].ToString(),
            ClientIPAddress = http.Connection.RemoteIpAddress?.ToString()
        };

        string messageVersion = configuration["MessageVersion"] ?? "4";
        if (query[Constants.CONST_QUERYSTRING_CLIENT_MESSAGESVERSION] != messageVersion)
        {
            await Clients.Caller.SendAsync("NotifyWrongVersion", messageVersion);
        }
        else if (FindConnectionId(connection.UniqueTrayId) != null)
        {
            await Clients.Caller.SendAsync("NonUniqueTrayKey");
        }
        else
        {
            Trays[Context.ConnectionId] = new TrayState { Connection = connection };
        }
        await base.OnConnectedAsync();
    }

    public override Task OnDisconnectedAsync(Exception? exception)
    {
        Trays.TryRemove(Context.ConnectionId, out _);
        return base.OnDisconnectedAsync(exception);
    }

    public void GetPrintersFromJTTrayResponse(List<Printer> printers)
    {
        if (Trays.TryGetValue(Context.ConnectionId, out TrayState? tray))
        {
            tray.Printers = printers;
            tray.Connection.PrinterCount = printers.Count;
        }
    }
}
