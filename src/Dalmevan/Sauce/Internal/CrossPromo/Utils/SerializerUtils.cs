/*
 * Builds comma-separated strings: the Android bundle ids of installed games, and the ids of cached
 * files whose PlayerPrefs asset entry could be read.
 */
using System.Text;

namespace Dalmevan.Sauce.Internal.CrossPromo.Utils
{
    public static class SerializerUtils
    {
        public static string GamesInstalled()
        {
            var games = DalmevanCrossPromo.Info.GamesInstalled;

            var sb = new StringBuilder();

            for (int index = 0; index < games.Count; index++)
            {
                // The comma goes before every element except the first, so bundles a, b, c give
                // "a,b,c", and an empty list gives an empty string.
                if (index != 0) sb.Append(",");
                sb.Append(games[index].game.bundle_id_android);
            }

            return sb.ToString();
        }

        public static string VideosFromCache()
        {
            StringBuilder sb = new StringBuilder();
            
            int count = 0;
            
            foreach (string file in CacheManager.GetAllFilesFromCache())
            {
                var asset = PlayerPrefsUtils.GetAsset(PlayerPrefsUtils.GetKey(file));
                if (asset != null)
                {
                    // Only files with a readable asset advance count, so skipped files leave no
                    // stray commas.
                    if (count++ != 0) sb.Append(",");
                    sb.Append(asset.id);
                }
            }

            return sb.ToString();
        }
    }
}
