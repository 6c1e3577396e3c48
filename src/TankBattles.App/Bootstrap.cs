using TankBattles.Client;
using TankBattles.Server;
using UnityEngine;

namespace TankBattles.App
{
    public sealed partial class Bootstrap : MonoBehaviour
    {
        private void Awake()
        {
            // Pick the role on launch: a server launch drops the UI and cameras and
            // boots straight into the headless host; anything else is the client.
            if (BattleServerHost.IsServerLaunch)
            {
                if (uiDocument != null) Destroy(uiDocument.gameObject);
                foreach (var camera in FindObjectsByType<Camera>()) camera.enabled = false;
                gameObject.AddComponent<BattleServerHost>();
                return;
            }

            gameObject.AddComponent<GameApp>().Init(uiDocument);
        }
    }
}
