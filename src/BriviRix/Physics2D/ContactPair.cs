/*
 * Unordered pair of bodies compared by reference identity, so (x, y) and (y, x) are equal and hash
 * alike.
 */
using System.Runtime.CompilerServices;

namespace BriviRix.Physics2D
{
    public struct ContactPair
    {
        public PhysicsBody a;
        public PhysicsBody b;
        
        
        public static bool operator ==(ContactPair one, ContactPair other) {
            // Matches either in the same order or swapped.
            return ((object.ReferenceEquals(one.a, other.a) && object.ReferenceEquals(one.b, other.b)) || (object.ReferenceEquals(one.a, other.b) && object.ReferenceEquals(one.b, other.a)));
        }
        public static bool operator !=(ContactPair one, ContactPair other) {
            return !(one == other);
        }

        public override bool Equals(object obj){
            if (obj is ContactPair) {
                return ((ContactPair)obj == this);
            }
            return false;
        }

        public override int GetHashCode(){
            // Identity hashes ignore any GetHashCode override, and XOR is symmetric, so swapped
            // pairs hash the same.
            return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
        }
    }
}
