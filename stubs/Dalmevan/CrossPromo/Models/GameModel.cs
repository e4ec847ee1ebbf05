// Stand-in for the publisher SDK's promoted game: its store id.
using System;

namespace Dalmevan.Sauce.Internal.CrossPromo.Models
{
	[Serializable]
	public class GameModel
	{
		public string bundle_id_android;
	}
}
