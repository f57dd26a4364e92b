/*
 * Serialises a response with no fields of its own, writing its class name after the base call so
 * that this name wins.
 */
using System.Collections.Generic;

namespace EvneDor.GamingNetworks.Core
{
	public class ConnectGameNetworkAccountResponse : FuzzNetResponse
	{
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.GamingNetworks.Core.ConnectGameNetworkAccountResponse";
		}
	}
}
