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
		/// <summary>Repeats until stopped or replaced (a music bed); a jingle such as the goal's plays once.</summary>
		public bool			Loop;
	}
}
