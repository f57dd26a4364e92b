/*
 * Keeps an offset in milliseconds between the device clock and server time, stored in PlayerPrefs
 * so it survives restarts, and converts between DateTime and Unix-epoch milliseconds.
 * SynchroniseWithServerTime stores the offset, and UtcNow and UtcNowMillis add it to the local
 * clock. The Convert overloads apply no offset.
 */
using System;
using UnityEngine;

namespace EvneDor {
	public class FuzzNetTime {

		static long _serverDeltaMillis;
		public static long ServerDeltaMillis {
			get {
				// The stored value is read at most once per run, on first access. After that the
				// static field is authoritative.
				if (_needsCacheRetrieval) {
					_needsCacheRetrieval = false; // only do this once per startup
					if (PlayerPrefs.HasKey("ServerTimeCachedDelta")) {
						_serverDeltaMillis = long.Parse(PlayerPrefs.GetString("ServerTimeCachedDelta"));
					} else {
						_serverDeltaMillis = 0;
					}
				}
				return _serverDeltaMillis;
			}
			
			set {
				// Skips the disk write when the offset has not changed.
				if (value != _serverDeltaMillis) {
					PlayerPrefs.SetString("ServerTimeCachedDelta", value.ToString());
					PlayerPrefs.Save();
				}
				_serverDeltaMillis = value;
			}
		}
		static bool _needsCacheRetrieval = true;

		public static void SynchroniseWithServerTime(long serverTime) {
			// For a server time of 1,000,500 and a local clock of 1,000,000, the offset becomes
			// 500, so UtcNowMillis later reports local time plus 500.
			ServerDeltaMillis = serverTime - _localUtcMillis;
		}

		static DateTime _epochZero = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		static long _localUtcMillis {
			get { return (long)DateTime.UtcNow.Subtract(_epochZero).TotalMilliseconds; }
		}

		public static DateTime UtcNow {
			get {
				long wEpoch = _epochZero.Ticks;
				// One millisecond is 10,000 ticks of 100 ns each, and adding the epoch's ticks
				// turns epoch milliseconds back into a DateTime.
				return new DateTime(UtcNowMillis * 10000L + wEpoch,
						DateTimeKind.Utc);
			}
		}

		public static long UtcNowMillis {
			get { return _localUtcMillis + ServerDeltaMillis; }
		}

		[Obsolete("Use Convert() functions instead. ConvertToDateTime and ConvertToEpoch had an inconsistency in that one added the server offset and one removed it.  It also added confusion by attempting to simplify the addition/removal of the server delta offset")]
		public static long ConvertToEpoch (DateTime pTime, bool pIncludeServerOffset = true) {		
			long wResult = (long)pTime.Subtract(_epochZero).TotalMilliseconds;
			if (pIncludeServerOffset) {
				wResult -= ServerDeltaMillis;
			}
			return wResult;
		}

		/// <summary>
		/// Converts milliseconds to the DateTime format.
		/// </summary>
		/// <param name="pEpochMilliseconds">Number of milliseconds.</param>
		/// <param name="lDateTimeKind">The kind of the resulting DateTime.</param>
		public static DateTime Convert( long pEpochMilliseconds, DateTimeKind lDateTimeKind) {
			DateTime wResult = new DateTime(1970, 1, 1, 0, 0, 0, lDateTimeKind);
			wResult = wResult.AddMilliseconds(pEpochMilliseconds);
			return wResult;
		}

		/// <summary>
		/// Converts DateTime to the millisecond format.
		/// </summary>
		/// <param name="pTime">P time.</param>
		public static long Convert( DateTime pTime ) {
			return (long)pTime.Subtract(_epochZero).TotalMilliseconds;
		}
	}
}
