// Stand-in for the publisher SDK's cross-promotion state: what it knows of the studio's other games, none installed here.
using System.Collections.Generic;
using Dalmevan.Sauce.Internal.CrossPromo.Models;
using UnityEngine;

namespace Dalmevan.Sauce.Internal.CrossPromo
{
	internal static class DalmevanCrossPromo
	{
		internal class CrossPromoInfo
		{
			/// <summary>
			/// The promoted games found on the device.
			/// </summary>
			public List<AssetModel> GamesInstalled = new List<AssetModel>();
		}

		public static CrossPromoInfo Info { get; private set; } = new CrossPromoInfo();

		static DalmevanCrossPromo()
		{
			Host.Unloading += () => Info = new CrossPromoInfo();
		}
	}
}
