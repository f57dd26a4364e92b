/*
 * Treats two physics bodies as an unordered pair, so pairs holding the same bodies in either order
 * compare equal and hash alike.
 */
using UnityEngine;

namespace BrivaRo.Physics2D {
	public sealed class ContactPair {
		public PhysicsBody a;
		public PhysicsBody b;

		public static bool operator == ( ContactPair one, ContactPair other ) {
			if( ReferenceEquals( one, other ) ) {
				return true;
			}
			if( ReferenceEquals( one, null ) || ReferenceEquals( other, null ) ) {
				return false;
			}
			// Either order matches, so a pair (x, y) equals (y, x).
			return ( one.a == other.a && one.b == other.b ) || ( one.a == other.b && one.b == other.a );
		}
		public static bool operator != ( ContactPair one, ContactPair other ) {
			return !( one == other );
		}
		public override bool Equals ( object obj ) {
			if( obj is ContactPair ) {
				return ( ContactPair ) obj == this;
			}
			return false;
		}
		public override int GetHashCode () {
			// XOR is symmetric, so the hash ignores order just as equality does; a null body
			// contributes 0.
			return ( a == null ? 0 : a.GetHashCode() ) ^ ( b == null ? 0 : b.GetHashCode() );
		}

	}

}
