/*
 * Response types carrying either no payload beyond their class tag or a session's id and handler
 * strings, serialised the same way as other FuzzNet objects.
 */
using System.Collections.Generic;
using EvneDor;

namespace EvneDor {
	public class VoidResponse : FuzzNetResponse {

		protected override void SerialiseMembers (Dictionary<string, object> json) {
			base.SerialiseMembers (json);

			json ["$classname"] = "EvneDor.VoidResponse";

		}

		public override void Deserialise (Dictionary<string, object> json) {
	
			// Nothing is read here; only the base class fields come from the dictionary.
			base.Deserialise (json);
		}

	}

	public class SelnoRelSession : FuzzNetResponse {

		public string SessionId;
		public string SessionHandler;

		protected override void SerialiseMembers (Dictionary<string, object> json) {
			base.SerialiseMembers (json);

			json ["$classname"] = "EvneDor.SelnoRelSession";

			json ["SessionId"] = SessionId;
			json ["SessionHandler"] = SessionHandler;
		}

		public override void Deserialise (Dictionary<string, object> json) {
			// Either string becomes null when its key is absent.
			SessionId = json.GetValueOrDefault<string> ("SessionId");
			SessionHandler = json.GetValueOrDefault<string> ("SessionHandler");

			base.Deserialise (json);
		}

	}

}
