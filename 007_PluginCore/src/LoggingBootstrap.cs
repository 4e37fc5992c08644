/*
 * Points MessageCatalog's error and message handlers at the Logger singleton, then loads the
 * catalog. Its lookup ignores the section and asks the session for a setting by key. A found pair
 * is mapped to TextPair, and a missing one gives null.
 */
using PluginCore.RPC;

internal static class LoggingBootstrap
{
	public static void Bootstrap(string name, FmSession session, bool flag)
	{
		MessageCatalog.SetErrorHandler((message, exception) => Logger.GetInstance().Log(message, exception, false, false));
		MessageCatalog.SetMessageHandler(message => Logger.GetInstance().Log(message, null, false, false));
		MessageCatalog.Load(name, string.Empty, ResourceDecoder.GetString(1125844293),
			(section, key) => ToTextPair(session.FindSetting(key)), flag);
	}

	private static TextPair ToTextPair(KeyValueStringString pair)
	{
		if (pair != null)
		{
			TextPair result = new TextPair();
			result.First = pair.Key;
			result.Second = pair.Value;
			return result;
		}
		return null;
	}
}
