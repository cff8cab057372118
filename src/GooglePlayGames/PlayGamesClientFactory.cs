/*
 * Builds the Play Games client; each call returns a new AndroidClient behind the IPlayGamesClient
 * interface.
 */
using GooglePlayGames.BasicApi;
using GooglePlayGames.Android;

namespace GooglePlayGames
{

  internal class PlayGamesClientFactory
  {
      internal static IPlayGamesClient GetPlatformPlayGamesClient()
      {
          AndroidClient client = new AndroidClient();
          return client;
      }
  }
}
