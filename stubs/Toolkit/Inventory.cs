// Stand-in for the toolkit's inventory: counts keyed by category and id, stored as a serializable list.
using System;
using System.Collections.Generic;

namespace OHM.UnityToolkit.Inventory {
	// A key of a category and a string id, equal by value (loaded saves make new key objects).
	[Serializable]
	public class TUTypeStrId<TCategory> where TCategory : struct, Enum {
		public TCategory category;
		public string id;

		public TUTypeStrId(TCategory category, string id) { this.category = category; this.id = id; }

		public override bool Equals(object obj) {
			return obj is TUTypeStrId<TCategory> o && EqualityComparer<TCategory>.Default.Equals(category, o.category) && (id ?? "") == (o.id ?? "");
		}
		public override int GetHashCode() { return HashCode.Combine(category, id ?? ""); }
	}

	// An amount of one type: a cost, a reward, or an inventory line.
	[Serializable]
	public class TransactionUnit<TType> {
		public TType type;
		public int count;

		public TransactionUnit(TType type, int count) { this.type = type; this.count = count; }
	}

	[Serializable]
	public class TransactionUnitList<TUnit> {
	}

	[Serializable]
	public class Inventory<TType> {
		public List<TransactionUnit<TType>> items = new List<TransactionUnit<TType>>();

		TransactionUnit<TType> Find(TType type) {
			if (items == null) items = new List<TransactionUnit<TType>>();
			return items.Find(u => u != null && EqualityComparer<TType>.Default.Equals(u.type, type));
		}

		public int GetCount(TType type) { var u = Find(type); return u != null ? u.count : 0; }

		public void SetCount(TType type, int count) {
			var u = Find(type);
			if (u != null) u.count = count; else items.Add(new TransactionUnit<TType>(type, count));
		}

		public void AddReward(TType type, int count) { SetCount(type, GetCount(type) + count); }

		// All or nothing: pays and returns true only when the count suffices.
		public bool PayCost(TransactionUnit<TType> cost) {
			int have = GetCount(cost.type);
			if (have < cost.count) return false;
			if (cost.count != 0) SetCount(cost.type, have - cost.count);
			return true;
		}
	}
}
