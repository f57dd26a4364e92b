/*
 * Two server error types that round-trip their own fields and the inherited message through the
 * same dictionary form as other FuzzNet objects, tagged with their $classname.
 */
using System.Collections.Generic;
using EvneDor;

namespace EvneDor {
	public class SessionAuthenticationError : FuzzNetError {

		public bool sessionWasProvided;

		protected override void SerialiseMembers (Dictionary<string, object> json) {
			base.SerialiseMembers (json);

			json ["$classname"] = "EvneDor.SessionAuthenticationError";

			json ["sessionWasProvided"] = sessionWasProvided;
			json ["message"] = message;
		}

		public override void Deserialise (Dictionary<string, object> json) {
			// A missing key yields false, so absent data reads as no session provided.
			sessionWasProvided = json.GetValueOrDefault<bool> ("sessionWasProvided");
			message = json.GetValueOrDefault<string> ("message");

			base.Deserialise (json);
		}

	}

	public class MaintenanceModeActiveError : FuzzNetError {

		public string localisedMessage;

		protected override void SerialiseMembers (Dictionary<string, object> json) {
			base.SerialiseMembers (json);

			json ["$classname"] = "EvneDor.MaintenanceModeActiveError";

			json ["localisedMessage"] = localisedMessage;
			json ["message"] = message;
		}

		public override void Deserialise (Dictionary<string, object> json) {
			// Both text fields are optional; a missing one becomes null and logs a warning only in
			// the editor.
			localisedMessage = json.GetValueOrDefault<string> ("localisedMessage");
			message = json.GetValueOrDefault<string> ("message");

			base.Deserialise (json);
		}

	}

}
