/*
 * Defines the cloud-document message types: the document itself with its content and timestamp,
 * the get and timestamp responses, and the errors for an incompatible client, a document conflict,
 * a timestamp or CAS mismatch and a missing document. Every type serialises by letting its base
 * class write first and then setting $classname to its own full type name. Because that assignment
 * comes after the base call, the most derived name is the one written. Only CloudDocument adds
 * fields; the others carry nothing beyond their base and their name.
 */
using System.Collections.Generic;

namespace EvneDor.CloudDocument.Core
{
	/// <summary>
	/// A player's document kept on the server: its content and when it was last written (epoch ms).
	/// </summary>
	public class CloudDocument : FuzzNetObject
	{
		public Dictionary<string, object> Content;
		public long Timestamp;

		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.CloudDocument.Core.CloudDocument";
			// The indexer stores the Content reference itself, so the JSON shares the same
			// dictionary object as this document.
			json["Content"] = Content;
			json["Timestamp"] = Timestamp;
		}

		public override void Deserialise(Dictionary<string, object> json)
		{
			// Content is passed through EvneDorTools.ConvertDictionary rather than stored as read,
			// and own fields are read before the base class takes its members.
			Content = EvneDorTools.ConvertDictionary(json.GetValueOrDefault<Dictionary<string, object>>("Content"));
			Timestamp = json.GetValueOrDefault<long>("Timestamp");
			base.Deserialise(json);
		}
	}

	public class GetDocumentResponse : FuzzNetResponse
	{
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.CloudDocument.Core.GetDocumentResponse";
		}
	}

	public class TimestampResponse : FuzzNetResponse
	{
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.CloudDocument.Core.TimestampResponse";
		}
	}

	public class IncompatibleClientError : FuzzNetError
	{
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.CloudDocument.Core.IncompatibleClientError";
		}
	}

	public class DocumentConflictError : FuzzNetError
	{
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.CloudDocument.Core.DocumentConflictError";
		}
	}

	public class TimestampMismatchConflictError : FuzzNetError
	{
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.CloudDocument.Core.TimestampMismatchConflictError";
		}
	}

	public class CASMismatchConflictError : FuzzNetError
	{
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.CloudDocument.Core.CASMismatchConflictError";
		}
	}

	public class NoSuchDocumentError : FuzzNetError
	{
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.CloudDocument.Core.NoSuchDocumentError";
		}
	}
}
