/*
 * Talks to the meta service over HTTP for a single battle. Every request shares one HttpClient
 * with a 10-second timeout and the battle-secret header. GetRoster issues a GET and deserializes
 * the JSON roster. ReportReady and ReportResult POST JSON bodies through Post. A non-success
 * status throws HttpRequestException to the awaiting caller.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using TankBattles.Shared.Protocol;

namespace TankBattles.Server
{
    /// <summary>
    /// The battle server's view of meta: fetch roster at start, report readiness and the
    /// result, all with the per-battle secret. Callers await the returned tasks.
    /// </summary>
    public sealed class MetaInternalClient : IDisposable
    {
        private readonly string _baseUrl;
        private readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public MetaInternalClient(string metaUrl, string battleId, string secret)
        {
            // Trimming the trailing slash keeps a metaUrl such as "…/" from producing a double
            // slash before "internal".
            _baseUrl = metaUrl.TrimEnd('/') + "/internal/battles/" + battleId;
            _http.DefaultRequestHeaders.Add("X-Battle-Secret", secret);
        }

        public async Task<BattleRosterDto> GetRoster()
        {
            var resp = await _http.GetAsync(_baseUrl + "/roster");
            resp.EnsureSuccessStatusCode();
            return Json.Deserialize<BattleRosterDto>(await resp.Content.ReadAsStringAsync());
        }

        public Task ReportReady(int port)
            => Post("/ready", new BattleReadyRequest { Port = port });

        public Task ReportResult(BattleResultDto result)
            => Post("/result", result);

        private async Task Post(string path, object body)
        {
            var content = new StringContent(Json.Serialize(body), Encoding.UTF8, "application/json");
            (await _http.PostAsync(_baseUrl + path, content)).EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Disposing the shared client ends all further requests through this instance.
        /// </summary>
        public void Dispose() => _http.Dispose();
    }
}
