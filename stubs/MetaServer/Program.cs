// Stand-in for the meta server (not part of this project): accounts, hangar, lobby rooms and
// battles, in memory only (a restart forgets everything). Every value is computed with the game's
// own Shared rules and DTOs. Start: dotnet run --project stubs/MetaServer (127.0.0.1:5080).
using System.Net;
using System.Text;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using TankBattles.Shared.Protocol;

namespace TankBattles.MetaServer;

/// <summary>Настройки заглушки мета-сервера.</summary>
public sealed class MetaOptions
{
    /// <summary>Путь к программе-хосту (stubs/UnityPlayer): exe или .dll (тогда через dotnet).</summary>
    public string BattleServerPath;
    /// <summary>Ники админов (для /api/admin/grant).</summary>
    public HashSet<string> Admins = new(StringComparer.OrdinalIgnoreCase);
    public long StartCredits = 100_000;
    public long StartGold = 1_000;
    public long StartFreeXp;
    /// <summary>Запуск боевого сервера вместо процесса (battleId, metaUrl, secret) — для тестов в одном процессе.</summary>
    public Action<string, string, string> LaunchBattle;
}

/// <summary>Ошибка запроса: HTTP-статус + ErrorResponse.</summary>
public sealed class MetaError : Exception
{
    public readonly int Status;
    public readonly string Code;
    public MetaError(int status, string code, string message) : base(message) { Status = status; Code = code; }
}

public static class MetaServerApp
{
    public const string DefaultUrl = "http://127.0.0.1:5080";

    public static void Main(string[] args) => Build(args).Run();

    /// <summary>
    /// Собирает сервер. Настройки: --urls (по умолчанию 127.0.0.1:5080), Meta:BattleServerPath,
    /// Meta:Admins (ники через запятую), Meta:StartCredits/StartGold/StartFreeXp.
    /// </summary>
    public static WebApplication Build(string[] args, Action<MetaOptions> configure = null)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.WebHost.UseUrls(builder.Configuration["urls"] ?? DefaultUrl);
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        var cfg = builder.Configuration.GetSection("Meta");
        var options = new MetaOptions { BattleServerPath = cfg["BattleServerPath"] };
        foreach (var n in (cfg["Admins"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            options.Admins.Add(n);
        options.StartCredits = cfg.GetValue("StartCredits", options.StartCredits);
        options.StartGold = cfg.GetValue("StartGold", options.StartGold);
        options.StartFreeXp = cfg.GetValue("StartFreeXp", options.StartFreeXp);
        configure?.Invoke(options);

        var app = builder.Build();
        var meta = new Meta(options, app.Logger, () =>
            app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()?.Addresses.FirstOrDefault() ?? DefaultUrl);
        app.Lifetime.ApplicationStopping.Register(meta.Shutdown);
        app.UseWebSockets();
        Map(app, meta);
        return app;
    }

    private static void Map(WebApplication app, Meta meta)
    {
        app.MapPost("/api/auth/register", ctx => Handle(ctx, meta, false, _ => meta.Register(Body<RegisterRequest>(ctx))));
        app.MapPost("/api/auth/login", ctx => Handle(ctx, meta, false, _ => meta.Login(Body<LoginRequest>(ctx))));
        app.MapGet("/api/account", ctx => Handle(ctx, meta, true, a => meta.AccountOf(a)));
        app.MapPost("/api/hangar", ctx => Handle(ctx, meta, true, a => meta.Hangar(a, Body<HangarRequest>(ctx))));
        app.MapPost("/api/auth/logout", ctx => Handle(ctx, meta, true, _ => meta.Logout(Token(ctx))));
        app.MapPost("/api/admin/grant", ctx => Handle(ctx, meta, true, a => meta.Grant(a, Body<GrantRequest>(ctx))));
        app.Map("/ws/lobby", ctx => meta.AcceptLobby(ctx, Token(ctx)));
        app.MapGet("/internal/battles/{id}/roster", ctx => Internal(ctx, meta, b => meta.Roster(b)));
        app.MapPost("/internal/battles/{id}/ready", ctx => Internal(ctx, meta, b => meta.Ready(b, Body<BattleReadyRequest>(ctx))));
        app.MapPost("/internal/battles/{id}/result", ctx => Internal(ctx, meta, b => meta.Result(b, Body<BattleResultDto>(ctx))));
    }

    // Тело запроса читается заранее (Handle), здесь — разбор через Json проекта.
    private static T Body<T>(HttpContext ctx) where T : class, new()
    {
        var text = (string)ctx.Items["body"];
        try { return string.IsNullOrWhiteSpace(text) ? new T() : Json.Deserialize<T>(text) ?? new T(); }
        catch (Newtonsoft.Json.JsonException) { throw new MetaError(400, "bad_request", "Неверный формат запроса"); }
    }

    internal static string Token(HttpContext ctx)
    {
        var h = ctx.Request.Headers.Authorization.ToString();
        return h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? h.Substring(7).Trim() : null;
    }

    private static async Task Handle(HttpContext ctx, Meta meta, bool auth, Func<long, object> work)
    {
        ctx.Items["body"] = await new StreamReader(ctx.Request.Body, Encoding.UTF8).ReadToEndAsync();
        try
        {
            long accountId = 0;
            if (auth && !meta.TryAuth(Token(ctx), out accountId))
                throw new MetaError(401, "unauthorized", "Требуется вход");
            await Write(ctx, 200, meta.Locked(() => Json.Serialize(work(accountId))));
        }
        catch (MetaError e)
        {
            await Write(ctx, e.Status, Json.Serialize(new ErrorResponse { Code = e.Code, Message = e.Message }));
        }
    }

    private static async Task Internal(HttpContext ctx, Meta meta, Func<string, object> work)
    {
        ctx.Items["body"] = await new StreamReader(ctx.Request.Body, Encoding.UTF8).ReadToEndAsync();
        try
        {
            var id = (string)ctx.Request.RouteValues["id"];
            meta.CheckSecret(id, ctx.Request.Headers["X-Battle-Secret"].ToString());
            await Write(ctx, 200, meta.Locked(() => Json.Serialize(work(id))));
        }
        catch (MetaError e)
        {
            await Write(ctx, e.Status, Json.Serialize(new ErrorResponse { Code = e.Code, Message = e.Message }));
        }
    }

    private static Task Write(HttpContext ctx, int status, string json)
    {
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = "application/json";
        return ctx.Response.WriteAsync(json);
    }
}

/// <summary>Тело /api/admin/grant.</summary>
public sealed class GrantRequest
{
    public long? Credits { get; set; }
    public long? Gold { get; set; }
    public long? FreeXp { get; set; }
}
