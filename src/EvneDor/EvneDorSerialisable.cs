using EvneDor;

namespace EvneDor {
	/// <summary>
	/// A type that represents any class that was serialised on the client.
	/// This as a type is useful for when the serialised object was created on the
	/// client and thus the client does not want to deserialise into a SelnoRelObject,
	/// but still wants to deserialise it back into its original type.
	/// 
	/// For normal developmental usage, you should never need to use this class.
	/// On Error, this class will be returned automatically by SelnoRel to the callee,
	/// whom will then be responsible of the reinterpretation of that data into the
	/// appropriate actual type.
	/// </summary>
	public class EvneDorSerialisable : FuzzNetObject { }
}
