using System;
using UnityEngine;

namespace FuzzyBase
{
	/// <summary>
	/// A music track a controller plays by its ID.
	/// </summary>
	[Serializable]
	public class Music
	{
		public string		ID;
		public AudioClip	Audio;
	}
}
