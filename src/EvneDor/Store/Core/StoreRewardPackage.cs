using System.Collections.Generic;

namespace EvneDor.Store.Core
{
	/// <summary>
	/// What a store item grants. Subclasses hold the values and hide them in memory in Encrypt().
	/// </summary>
	public class StoreRewardPackage : FuzzNetObject
	{
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);

			json["$classname"] = "EvneDor.Store.Core.StoreRewardPackage";
		}

		public virtual void Encrypt()
		{
		}
	}
}
