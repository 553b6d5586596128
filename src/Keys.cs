/*
 * Composite key of two ints plus an optional ordered list of extra ints. Check gives value
 * equality, and ==, Equals and the static comparer all use it. The hash covers only ID and
 * OtherID, so keys that differ only in their extra IDs share a hash but still compare unequal.
 */
using System.Collections.Generic;

public struct Keys : IEqualityComparer<Keys> {
	// key 
	public int ID;
	public int OtherID;

	// additional key
	public List<int> AddIDs;

	public void AddAdditionalID(int id) {
		if(AddIDs == null) AddIDs = new List<int>();
        AddIDs.Add(id);
	}

	// IEqualityComparer
	bool IEqualityComparer<Keys>.Equals(Keys x, Keys y) {
		return x.Check(y);
	}

	int IEqualityComparer<Keys>.GetHashCode(Keys obj) {
		return obj.GetHashCode();
	}

	/// <summary>
	/// A default Keys instance serves as the comparer; its own fields are never read.
	/// </summary>
	public static readonly IEqualityComparer<Keys> Comparer = new Keys();

	// operator
	public static bool operator ==(Keys key1, Keys key2) {
		return key1.Check(key2);
	}

	public static bool operator !=(Keys key1, Keys key2) {
		return !(key1 == key2);
	}

	// Check
	public bool Check(Keys other) {
		// ID
		if(this.ID != other.ID) return false;
		// OtherID
		if(this.OtherID != other.OtherID) return false;

		// addtional ID's
		List<int> keys_1 = this.AddIDs;
		List<int> keys_2 = other.AddIDs;

		// Равны ли указатели?
		if(keys_1 == keys_2) return true;
		// null
		if(keys_1 == null || keys_2 == null) return false;
		// count
		if(keys_1.Count != keys_2.Count) return false;

		// compare
		bool status = true;
		// Order matters: {1,2} and {2,1} differ.
		for(int i = keys_1.Count - 1; i >= 0; i--) {
			status = keys_1[i] == keys_2[i];
			if(status == false) return status;
		}
		return true;
	}

	public override int GetHashCode() {
		// ID 3 and OtherID 5 give 6.
		return this.ID ^ this.OtherID;
	}

    public override bool Equals(object obj) {
		return (obj is Keys) ? Check((Keys)obj) : false;
	}
}
