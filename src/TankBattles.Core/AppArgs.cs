/*
 * Looks up options in the process command line, read once when the type loads. Get returns the
 * argument right after a case-insensitive match of the name, GetInt parses that value, and Has
 * only checks that the name is present.
 */
namespace TankBattles.Core;

/// <summary>
/// Parsing of the command line arguments.
/// </summary>
public static class AppArgs
{
    private static readonly string[] Args = System.Environment.GetCommandLineArgs();

    public static string Get(string name, string fallback = null)
    {
        // The loop stops one short of the end because the last argument has nothing after it, so a
        // name given last returns the fallback.
        for (var i = 0; i < Args.Length - 1; i++)
        {
            if (string.Equals(Args[i], name, System.StringComparison.OrdinalIgnoreCase))
                return Args[i + 1];
        }
        return fallback;
    }

    public static int GetInt(string name, int fallback) =>
        int.TryParse(Get(name), out var value) ? value : fallback;

    public static bool Has(string name)
    {
        foreach (var arg in Args)
        {
            if (string.Equals(arg, name, System.StringComparison.OrdinalIgnoreCase))
                return true;
        }
        return false;
    }
}
