using System.Collections.Generic;
using System.Globalization;
using EvneDor.Store.Core;

namespace EvneDor.Fenmevo.StoreItems
{
	/// <summary>
	/// An amount kept only encrypted in memory once Hide() has been called.
	/// </summary>
	internal struct EncryptedAmount
	{
		private string m_Key;
		private string m_Value;

		public int Get(int lPlain)
		{
			return m_Key == null ? lPlain : int.Parse(StoreDataEncrypter.Decrypt(m_Value, m_Key), CultureInfo.InvariantCulture);
		}

		public void Hide(int lAmount)
		{
			m_Key = StoreDataEncrypter.RandomKey_String(16);
			m_Value = StoreDataEncrypter.Encrypt(lAmount.ToString(CultureInfo.InvariantCulture), m_Key);
		}
	}

	/// <summary>
	/// A price in soft currency (coins).
	/// </summary>
	public class SoftCurrencyPackage : StoreCostPackage
	{
		public int Amount;
		private EncryptedAmount pAmount;

		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.Fenmevo.StoreItems.SoftCurrencyPackage";
			json["Amount"] = decryptedAmount;
		}

		public override void Deserialise(Dictionary<string, object> json)
		{
			Amount = (int)json.GetValueOrDefault<long>("Amount");
			pAmount = new EncryptedAmount();
			base.Deserialise(json);
		}

		/// <summary>
		/// Moves Amount into its encrypted copy and clears the plain field.
		/// </summary>
		public override void Encrypt()
		{
			pAmount.Hide(decryptedAmount);
			Amount = 0;
		}

		public int decryptedAmount
		{
			get { return pAmount.Get(Amount); }
		}
	}

	/// <summary>
	/// A price in hard (premium) currency.
	/// </summary>
	public class HardCurrencyPackage : StoreCostPackage
	{
		public int Amount;
		private EncryptedAmount pAmount;

		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.Fenmevo.StoreItems.HardCurrencyPackage";
			json["Amount"] = decryptedAmount;
		}

		public override void Deserialise(Dictionary<string, object> json)
		{
			Amount = (int)json.GetValueOrDefault<long>("Amount");
			pAmount = new EncryptedAmount();
			base.Deserialise(json);
		}

		/// <summary>
		/// Moves Amount into its encrypted copy and clears the plain field.
		/// </summary>
		public override void Encrypt()
		{
			pAmount.Hide(decryptedAmount);
			Amount = 0;
		}

		public int decryptedAmount
		{
			get { return pAmount.Get(Amount); }
		}
	}

	/// <summary>
	/// A reward of this game (Fenmevo); the base of its currency and card pack rewards.
	/// </summary>
	public class FenmevoRewardPackage : StoreRewardPackage
	{
		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.Fenmevo.StoreItems.FenmevoRewardPackage";
		}
	}

	public class SoftCurrencyRewardPackage : FenmevoRewardPackage
	{
		public int Amount;
		private EncryptedAmount pAmount;

		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.Fenmevo.StoreItems.SoftCurrencyRewardPackage";
			json["Amount"] = decryptedAmount;
		}

		public override void Deserialise(Dictionary<string, object> json)
		{
			Amount = (int)json.GetValueOrDefault<long>("Amount");
			pAmount = new EncryptedAmount();
			base.Deserialise(json);
		}

		/// <summary>
		/// Moves Amount into its encrypted copy and clears the plain field.
		/// </summary>
		public override void Encrypt()
		{
			pAmount.Hide(decryptedAmount);
			Amount = 0;
		}

		public int decryptedAmount
		{
			get { return pAmount.Get(Amount); }
		}
	}

	public class HardCurrencyRewardPackage : FenmevoRewardPackage
	{
		public int Amount;
		private EncryptedAmount pAmount;

		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.Fenmevo.StoreItems.HardCurrencyRewardPackage";
			json["Amount"] = decryptedAmount;
		}

		public override void Deserialise(Dictionary<string, object> json)
		{
			Amount = (int)json.GetValueOrDefault<long>("Amount");
			pAmount = new EncryptedAmount();
			base.Deserialise(json);
		}

		/// <summary>
		/// Moves Amount into its encrypted copy and clears the plain field.
		/// </summary>
		public override void Encrypt()
		{
			pAmount.Hide(decryptedAmount);
			Amount = 0;
		}

		public int decryptedAmount
		{
			get { return pAmount.Get(Amount); }
		}
	}

	/// <summary>
	/// A card pack, named by its pack id.
	/// </summary>
	public class CardPackRewardPackage : FenmevoRewardPackage
	{
		public string PackID;
		private string pKey;

		protected override void SerialiseMembers(Dictionary<string, object> json)
		{
			base.SerialiseMembers(json);
			json["$classname"] = "EvneDor.Fenmevo.StoreItems.CardPackRewardPackage";
			json["PackID"] = decryptedPackID;
		}

		public override void Deserialise(Dictionary<string, object> json)
		{
			PackID = json.GetValueOrDefault<string>("PackID");
			pKey = null;
			base.Deserialise(json);
		}

		public override void Encrypt()
		{
			string lPackID = decryptedPackID;
			pKey = StoreDataEncrypter.RandomKey_String(16);
			PackID = StoreDataEncrypter.Encrypt(lPackID, pKey);
		}

		public string decryptedPackID
		{
			get { return StoreDataEncrypter.Decrypt(PackID, pKey); }
		}
	}
}
