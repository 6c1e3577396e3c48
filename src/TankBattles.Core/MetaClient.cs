/*
 * Talks to the meta server over HTTP and a lobby WebSocket. SetServer must run first to set
 * BaseUrl, and Register, Login or Resume set the Token. Send attaches that Token as a bearer
 * header, and ConnectLobby puts it in the handshake. Send turns transport errors and non-success
 * statuses into MetaException with a code. ConnectLobby starts a background ReceiveLoop that
 * rebuilds whole messages and raises events through MainThread. CloseLobby cancels that loop's
 * token, so a deliberate close raises no LobbyDisconnected.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TankBattles.Shared.Protocol;

namespace TankBattles.Core;

/// <summary>
/// Meta-mode client: the HTTP API and the lobby WebSocket.
///
/// Lobby callbacks arrive on background threads; they go through
/// MainThread so that handlers run on the main thread.
/// </summary>
public sealed class MetaClient : System.IDisposable
{
    /// <summary>
    /// When this timeout runs out, SendAsync throws TaskCanceledException, which Send reports as
    /// "unreachable".
    /// </summary>
    private readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
    private readonly MainThread _mainThread;

    private ClientWebSocket _socket;
    private CancellationTokenSource _socketCts;

    // Lobby sends are chained so that messages go out one at a time, in order.
    private readonly object _sendLock = new object();
    /// <summary>
    /// Each send is chained onto the previous one, starting from a completed task. ContinueWith
    /// runs even after a faulted send, so one failure does not stop later messages.
    /// </summary>
    private Task _sendChain = Task.CompletedTask;

    public string BaseUrl { get; private set; }
    public string Token { get; private set; }
    public bool LobbyConnected => _socket != null && _socket.State == WebSocketState.Open;

    public MetaClient(MainThread mainThread)
    {
        _mainThread = mainThread;
    }

    public void SetServer(string address)
    {
        // Null becomes empty, and trailing slashes are removed so that BaseUrl + path does not
        // give a double slash.
        address = (address ?? "").Trim().TrimEnd('/');
        if (!address.StartsWith("http://", System.StringComparison.OrdinalIgnoreCase) &&
            !address.StartsWith("https://", System.StringComparison.OrdinalIgnoreCase))
            address = "http://" + address;

        // A plain http address without a port means the server's default HTTP port.
        if (System.Uri.TryCreate(address, System.UriKind.Absolute, out var uri) &&
            uri.IsDefaultPort && uri.Scheme == "http")
            address = uri.Scheme + "://" + uri.Host + ":" + 5080;

        BaseUrl = address;
    }

    // ----- Auth (HTTP) -----

    public Task<AuthResponse> Register(string nickname, string password) =>
        Authenticate("/api/auth/register",
            new RegisterRequest { Nickname = nickname, Password = password, ProtocolVersion = 2 });

    public Task<AuthResponse> Login(string nickname, string password) =>
        Authenticate("/api/auth/login",
            new LoginRequest { Nickname = nickname, Password = password, ProtocolVersion = 2 });

    /// <summary>Validates the saved token and fetches the account.</summary>
    public async Task<AccountDto> Resume(string token)
    {
        // The token is stored before the request because Send reads Token to build the
        // Authorization header.
        Token = token;
        return await Send<AccountDto>(HttpMethod.Get, "/api/account", null);
    }

    public Task<HangarResponse> Hangar(HangarRequest request) =>
        Send<HangarResponse>(HttpMethod.Post, "/api/hangar", request);

    public Task<AccountDto> AdminGrant(object grant) =>
        Send<AccountDto>(HttpMethod.Post, "/api/admin/grant", grant);

    public async Task Logout()
    {
        // A MetaException from the server call is ignored, so the token is cleared and the lobby
        // closed either way.
        try
        {
            if (Token != null)
                await Send<object>(HttpMethod.Post, "/api/auth/logout", null);
        }
        catch (MetaException)
        {
        }
        Token = null;
        CloseLobby();
    }

    private async Task<AuthResponse> Authenticate(string path, object body)
    {
        var response = await Send<AuthResponse>(HttpMethod.Post, path, body);
        // Send throws on failure, so Token is only replaced after a successful response.
        Token = response.Token;
        return response;
    }

    private async Task<T> Send<T>(HttpMethod method, string path, object body) where T : class
    {
        if (BaseUrl == null)
            throw new MetaException("no_server", "Не указан адрес сервера");

        using var request = new HttpRequestMessage(method, BaseUrl + path);
        if (Token != null)
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Token);
        if (body != null)
            request.Content = new StringContent(Json.Serialize(body), Encoding.UTF8, "application/json");

        HttpResponseMessage response;
        try
        {
            response = await _http.SendAsync(request);
        }
        catch (System.Exception e) when (e is HttpRequestException || e is TaskCanceledException)
        {
            throw new MetaException("unreachable", "Сервер недоступен: " + BaseUrl);
        }

        using (response)
        {
            // The body is read before the status check so that error responses can supply their
            // own code and message.
            var content = await response.Content.ReadAsStringAsync();
            if (response.IsSuccessStatusCode)
                return Json.Deserialize<T>(content);

            ErrorResponse error = null;
            // A body that is not valid JSON leaves error null, and the generic fallbacks below are
            // used.
            try { error = Json.Deserialize<ErrorResponse>(content); }
            catch (Newtonsoft.Json.JsonException) { }

            // Status 429 is checked after parsing and replaces any code the server sent.
            if ((int)response.StatusCode == 429)
                throw new MetaException("rate_limited", "Слишком много попыток, подождите минуту");

            // For example, a 404 with no JSON body gives code "http_404" and the message "Ошибка
            // сервера (404)".
            throw new MetaException(error?.Code ?? "http_" + ((int)response.StatusCode),
                error?.Message ?? "Ошибка сервера (" + (int)response.StatusCode + ")");
        }
    }

    // ----- Lobby (WebSocket) -----

    public async Task ConnectLobby()
    {
        // The previous socket is closed first so that only one receive loop is tied to _socket.
        CloseLobby();
        var url = BaseUrl.Replace("https://", "wss://").Replace("http://", "ws://") + "/ws/lobby";
        var socket = new ClientWebSocket();
        socket.Options.SetRequestHeader("Authorization", "Bearer " + Token);
        socket.Options.KeepAliveInterval = TimeSpan.FromSeconds(20);
        var cts = new CancellationTokenSource();
        try
        {
            await socket.ConnectAsync(new System.Uri(url), cts.Token);
        }
        catch (System.Exception e) when (e is WebSocketException || e is HttpRequestException)
        {
            // The socket is disposed only when connecting fails. On success it passes to _socket,
            // and CloseLobby and ReceiveLoop handle it from then on.
            socket.Dispose();
            throw new MetaException("unreachable", "Не удалось подключиться к лобби");
        }
        _socket = socket;
        _socketCts = cts;
        // The loop gets this socket and token directly, so a later reconnect, which replaces the
        // fields, does not change what this loop reads.
        _ = Task.Run(() => ReceiveLoop(socket, cts.Token));
    }

    public void SendLobby(string type, object data = null)
    {
        // A local copy is taken because _socket can be cleared at any time. While the lobby is not
        // open, messages are dropped without an error.
        var socket = _socket;
        if (socket == null || socket.State != WebSocketState.Open)
            return;

        var bytes = Encoding.UTF8.GetBytes(Json.Serialize(LobbyMessage.Create(type, data)));
        lock (_sendLock)
        {
            // Unwrap makes the chain wait for the SendAsync itself and not just for its start, so
            // only one send on the socket is in flight at a time.
            _sendChain = _sendChain.ContinueWith(_ =>
                socket.SendAsync(new System.ArraySegment<byte>(bytes), WebSocketMessageType.Text, true,
                    CancellationToken.None)).Unwrap();
        }
    }

    public void CloseLobby()
    {
        var socket = _socket;
        // Cancelling the token ends ReceiveLoop through its cancellation path, and that path posts
        // no LobbyDisconnected.
        _socket = null;
        _socketCts?.Cancel();
        _socketCts = null;
        if (socket == null)
            return;
        try
        {
            // The close frame is sent without waiting for it to finish. Exceptions thrown when the
            // send starts are ignored.
            if (socket.State == WebSocketState.Open)
                socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "bye", CancellationToken.None);
        }
        catch (WebSocketException)
        {
        }
    }

    private async Task ReceiveLoop(ClientWebSocket socket, CancellationToken ct)
    {
        // Each read fills at most 64 KiB. Fragments build up in the memory stream until
        // EndOfMessage.
        var buffer = new byte[64 * 1024];
        var message = new MemoryStream();
        string reason = "Соединение с сервером потеряно";
        try
        {
            while (!ct.IsCancellationRequested && socket.State == WebSocketState.Open)
            {
                var result = await socket.ReceiveAsync(new System.ArraySegment<byte>(buffer), ct);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    // A close description containing "replaced" changes the reason shown to the
                    // user.
                    if (socket.CloseStatusDescription != null && socket.CloseStatusDescription.Contains("replaced"))
                        reason = "Выполнен вход с другого клиента";
                    break;
                }
                message.Write(buffer, 0, result.Count);
                if (!result.EndOfMessage)
                    continue;

                // GetBuffer avoids a copy. Length limits decoding to the bytes written so far, and
                // SetLength(0) reuses the stream for the next message.
                var text = Encoding.UTF8.GetString(message.GetBuffer(), 0, (int)message.Length);
                message.SetLength(0);

                LobbyMessage parsed;
                // A message that cannot be parsed is skipped, and the loop keeps running.
                try { parsed = Json.Deserialize<LobbyMessage>(text); }
                catch (Newtonsoft.Json.JsonException) { continue; }

                _mainThread.Post(() => LobbyMessageReceived?.Invoke(parsed));
            }
        }
        catch (System.OperationCanceledException)
        {
            // Cancellation means CloseLobby or a reconnect ended the loop, so no disconnect is
            // reported.
            return;
        }
        catch (WebSocketException)
        {
        }
        catch (System.ObjectDisposedException)
        {
        }

        // This check also covers socket errors raised by a cancelled close.
        if (ct.IsCancellationRequested)
            return;

        _mainThread.Post(() =>
        {
            // _socket is cleared only if it still holds this socket, so a newer connection made in
            // the meantime is not lost.
            if (_socket == socket)
                _socket = null;
            LobbyDisconnected?.Invoke(reason);
        });
    }

    /// <summary>Raised on the main thread for each lobby message.</summary>
    public event System.Action<LobbyMessage> LobbyMessageReceived;

    /// <summary>Raised on the main thread when the lobby socket goes away.</summary>
    public event System.Action<string> LobbyDisconnected;

    public void Dispose()
    {
        CloseLobby();
        _http.Dispose();
    }
}

/// <summary>
/// Within this class, Code is "no_server", "unreachable", "rate_limited", "http_&lt;status&gt;", or
/// the code from the server's error body.
/// </summary>
public sealed class MetaException : System.Exception
{
    /// <summary>Stable machine-readable error code.</summary>
    public string Code { get; }

    public MetaException(string code, string message) : base(message)
    {
        Code = code;
    }
}
