/*
 * Polling contract for an asynchronous load: completion, progress and a write-only priority.
 */
namespace BrivaRo.TalnoDex
{
	public interface IResourceAsyncOperation 
	{
		bool IsDone();
		int Priority {set;}
		float Progress();
	}
}
