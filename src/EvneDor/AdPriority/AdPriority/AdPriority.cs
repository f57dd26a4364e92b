/*
 * Defines the ad-priority payload objects, each copying its public fields into and out of a
 * string-keyed dictionary. Serialising writes a fixed $classname after the base members, so the
 * dictionary can be rebuilt as the same type. Deserialising reads each field first and then hands
 * the dictionary to the base. Nested objects and arrays go through EvneDorTools, so a response's
 * Sectors become AdSector objects, and each sector's metaData becomes an AdSectorMetaData.
 */
using System.Collections.Generic;
using EvneDor;

namespace EvneDor.AdPriority.AdPriority {
	public class AdSectorMetaData : FuzzNetObject {

		public string sectorType;
		public int impressionsCap;
		public int impressionsCooldown;
		public int gracePeriod;
		public string deviceBlacklist;
		public string minVersion;
		public string versionBlacklist;
		public string additionalMisc;

		protected override void SerialiseMembers (Dictionary<string, object> json) {
			base.SerialiseMembers (json);

			// The name is written after the base call, so it replaces any $classname the base may
			// have set; EvneDorTools.ConvertObject uses it to choose the type to build.
			json ["$classname"] = "EvneDor.AdPriority.AdPriority.AdSectorMetaData";

			json ["sectorType"] = sectorType;
			json ["impressionsCap"] = impressionsCap;
			json ["impressionsCooldown"] = impressionsCooldown;
			json ["gracePeriod"] = gracePeriod;
			json ["deviceBlacklist"] = deviceBlacklist;
			json ["minVersion"] = minVersion;
			json ["versionBlacklist"] = versionBlacklist;
			json ["additionalMisc"] = additionalMisc;
		}

		public override void Deserialise (Dictionary<string, object> json) {
			sectorType = json.GetValueOrDefault<string> ("sectorType");
			// Whole numbers are read as long and narrowed with an unchecked cast, so a value
			// beyond int range wraps instead of throwing; a missing key gives 0.
			impressionsCap = (int)json.GetValueOrDefault<long> ("impressionsCap");
			impressionsCooldown = (int)json.GetValueOrDefault<long> ("impressionsCooldown");
			gracePeriod = (int)json.GetValueOrDefault<long> ("gracePeriod");
			deviceBlacklist = json.GetValueOrDefault<string> ("deviceBlacklist");
			minVersion = json.GetValueOrDefault<string> ("minVersion");
			versionBlacklist = json.GetValueOrDefault<string> ("versionBlacklist");
			additionalMisc = json.GetValueOrDefault<string> ("additionalMisc");

			base.Deserialise (json);
		}

	}

	public class AdSector : FuzzNetObject {

		public string Name;
		public string[] _providers;
		public AdSectorMetaData metaData;

		protected override void SerialiseMembers (Dictionary<string, object> json) {
			base.SerialiseMembers (json);

			json ["$classname"] = "EvneDor.AdPriority.AdPriority.AdSector";

			json ["Name"] = Name;
			json ["_providers"] = _providers;
			json ["metaData"] = metaData;
		}

		public override void Deserialise (Dictionary<string, object> json) {
			Name = json.GetValueOrDefault<string> ("Name");
			// A missing _providers key leaves the field null, not empty; ConvertArray casts each
			// element to string.
			_providers = EvneDorTools.ConvertArray<string>(json.GetValueOrDefault<List<object>> ("_providers").SafelyToArray ());
			// metaData is null when the key is absent or its dictionary has no recognised
			// $classname, because ConvertObject returns null in both cases.
			metaData = (AdSectorMetaData)EvneDorTools.ConvertObject(json.GetValueOrDefault<Dictionary<string, object>> ("metaData"));

			base.Deserialise (json);
		}

	}

	public class ProviderTier : FuzzNetObject {

		public string provider;
		public int tier;

		protected override void SerialiseMembers (Dictionary<string, object> json) {
			base.SerialiseMembers (json);

			json ["$classname"] = "EvneDor.AdPriority.AdPriority.ProviderTier";

			json ["provider"] = provider;
			json ["tier"] = tier;
		}

		public override void Deserialise (Dictionary<string, object> json) {
			provider = json.GetValueOrDefault<string> ("provider");
			tier = (int)json.GetValueOrDefault<long> ("tier");

			base.Deserialise (json);
		}

	}

	public class GetAdPriorityResponse : FuzzNetResponse {

		/// <summary>
		/// The -1 holds only until Deserialise runs: a missing DataVersion key sets it to 0, the
		/// long default.
		/// </summary>
		public int DataVersion = -1;
		public string[] AllProviders = new string[0];
		public AdSector[] Sectors = new AdSector[0];
		public int VideoReward;
		public string AdFlags;
		public ProviderTier[] ProviderTiers;

		protected override void SerialiseMembers (Dictionary<string, object> json) {
			base.SerialiseMembers (json);

			json ["$classname"] = "EvneDor.AdPriority.AdPriority.GetAdPriorityResponse";

			json ["DataVersion"] = DataVersion;
			json ["AllProviders"] = AllProviders;
			json ["Sectors"] = Sectors;
			json ["VideoReward"] = VideoReward;
			json ["AdFlags"] = AdFlags;
			json ["ProviderTiers"] = ProviderTiers;
		}

		public override void Deserialise (Dictionary<string, object> json) {
			DataVersion = (int)SafeDeserialisation.GetValueOrDefault<long>(json, "DataVersion");
			// The arrays start empty, but a missing key replaces them with null, because
			// SafelyToArray and ConvertArray both pass null through.
			AllProviders = EvneDorTools.ConvertArray<string>(json.GetValueOrDefault<List<object>>("AllProviders").SafelyToArray ());
			Sectors = EvneDorTools.ConvertArray<AdSector>(json.GetValueOrDefault<List<object>> ("Sectors").SafelyToArray ());
			VideoReward = (int)json.GetValueOrDefault<long> ("VideoReward");
			AdFlags = json.GetValueOrDefault<string> ("AdFlags");
			ProviderTiers = EvneDorTools.ConvertArray<ProviderTier>(json.GetValueOrDefault<List<object>>("ProviderTiers").SafelyToArray ());

			base.Deserialise (json);
		}

	}

}
