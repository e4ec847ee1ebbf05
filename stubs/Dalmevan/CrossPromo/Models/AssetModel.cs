// Stand-in for the publisher SDK's cross-promotion asset: a promoted video and the game it promotes.
using System;

namespace Dalmevan.Sauce.Internal.CrossPromo.Models
{
	[Serializable]
	public class AssetModel
	{
		public string id;
		public GameModel game;
	}
}
