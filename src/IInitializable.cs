/*
 * Contract for objects that expose a single parameterless Initialize step.
 */
using UnityEngine;

public interface IInitializable
{
	void Initialize();
}
