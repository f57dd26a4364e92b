using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// This component can be used to play tweens of a given group index. Use in conjunction with a UI Manager or other controller.
/// </summary>
public class TweenGroupController : MonoBehaviour
{
	/// <summary>
	/// Groups are matched by TweenGroupIndex, not by array position; names are used only for
	/// lookups.
	/// </summary>
	[System.Serializable]
	public class TweenGroup
	{
		public string TweenGroupName;
		public int TweenGroupIndex = 0;
		public bool ActiveOnStartup = false;
		public float DebugTweenProgress = 0;
	}

	public enum Direction
	{
		Forward,
		Reverse,
		Unknown
	}

	private class TweenState
	{
		public List<UITweener> tweens;
		public Direction playDirection;
	}

	[SerializeField] private TweenGroup[] _tweenGroups = null;

	private UITweener[] _childTweens = null;

	/// <summary>
	/// Called when a tween group starts - parameters are group index and the direction
	/// </summary>
	public System.Action<int, Direction> OnTweenGroupStarted = null;
	/// <summary>
	/// Called when a tween group finishes - parameters are group index, group name and the direction
	/// </summary>
	public System.Action<int, string, Direction> OnTweenGroupFinished = null;
	
	/// <summary>
	/// Keyed by group index: the tweens still counted as running and the direction they were played
	/// in.
	/// </summary>
	readonly Dictionary<int,TweenState> _tweenCompleteCount = new Dictionary<int,TweenState>();
	readonly Dictionary<int,bool> _animInProgress = new Dictionary<int, bool>();
	
	readonly EventDelegate TweenCompleteDelegate;
	
	public TweenGroupController()
	{
		// Built in the constructor because the lambda reads instance fields, which a field
		// initializer cannot do.
		TweenCompleteDelegate = new EventDelegate(() =>
		{
			// Completions from tweens whose group is not being tracked are ignored.
			if (UITweener.current == null || !_tweenCompleteCount.ContainsKey(UITweener.current.tweenGroup))
				return;
			
			_tweenCompleteCount[UITweener.current.tweenGroup].tweens.Remove(UITweener.current);
			// Unhooked on completion so one tween never collects this callback more than once
			// across plays.
			UITweener.current.RemoveOnFinished(TweenCompleteDelegate);
		});
	}

	void Awake()
	{
		GetChildTweens();

		_animInProgress.Clear();		
	}

	/// <summary>
	/// Will return true if a tween group exists with the given name.
	/// </summary>
	/// <param name="tweenGroupName"></param>
	/// <returns></returns>
	public bool DoesGroupExist (string tweenGroupName){
		// A group with a null name would throw here; names must be set for every group.
		for (int i = 0; i < _tweenGroups.Length; i++) {
			if(_tweenGroups[i].TweenGroupName.Equals (tweenGroupName)){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Get tween group index from my name. name should be in the tween group.
	/// </summary>
	public int GetGroupFromName(string tweenGroupName)
	{
		for (int i = 0; i < _tweenGroups.Length; i++)
		{
			if (_tweenGroups[i].TweenGroupName.Equals(tweenGroupName))
			{
				return _tweenGroups[i].TweenGroupIndex;
			}
		}
		Debug.LogError("Could not find tween group with name " + tweenGroupName);
		// Callers get -1 for an unknown name and pass it on, so that group simply matches no
		// tweens.
		return -1;
	}
	
	/// <summary>
	/// Get tween group name from my index. index should be in the tween group.
	/// </summary>
	string GetNameFromGroup(int tweenGroup)
	{
		for (int i = 0; i < _tweenGroups.Length; i++)
		{
			if (_tweenGroups[i].TweenGroupIndex == tweenGroup)
			{
				return _tweenGroups[i].TweenGroupName;
			}
		}
		Debug.LogError("Could not find tween group with index " + tweenGroup);
		return null;
	}

	/// <summary>
	/// Grab the tween items that we control, i.e. those belonging to one of our tween groups.
	/// </summary>
	void GetChildTweens(bool force = false)
	{
		// The cached list is kept unless it is empty or a refresh is forced, so tweens added later
		// are picked up only by Reset.
		if (_childTweens != null && _childTweens.Length > 0 && force == false) 
			return;

		// Inactive children are included, and only tweens whose group index appears in the group
		// list are kept.
		_childTweens = GetComponentsInChildren<UITweener>(true).Where(t => _tweenGroups.Count(tg => tg.TweenGroupIndex == t.tweenGroup) > 0).ToArray();
	}

	public bool IsPlaying(string groupName)
	{
		return IsPlaying(GetGroupFromName(groupName));
	}

	public bool IsPlaying(int groupIndex)
	{
		// A group that has never been played reports false.
		return _animInProgress.GetValueOrDefault(groupIndex, false);
	}	

	/// <summary>
	/// Reset all tween groups.
	/// </summary>
	public void Reset()
	{
		if (_tweenGroups != null)
		{
			for (int i = 0; i < _tweenGroups.Length; i++)
			{
				Reset(_tweenGroups[i].TweenGroupIndex);
			}
		}
	}
	
	/// <summary>
	/// Reset All animations. Use Group Names rather than the indexes.
	/// </summary>
	public void Reset(string defaultGroup)
	{
		Reset(GetGroupFromName(defaultGroup));
	}
	
	/// <summary>
	/// Reset All animations. Use Group indexes rather than the friendler Group Names.
	/// </summary>
	public void Reset(int defaultGroupIndex)
	{
		// Forces a refresh of the child tweens, so tweens added since the last scan are reset too.
		GetChildTweens(true);

		if(_childTweens == null)
			return;
		// Sorting is unnecessary, as there is no sample performed anymore. However, it should be here to give a priority flag if needed at a later date.
		var TWs = _childTweens.OrderByDescending(t => t.delay).ToArray();
		foreach (var TW in TWs)
		{
			if (TW.tweenGroup != defaultGroupIndex)
				continue;

			// Sets the direction to forward before the reset, so ResetToBeginning rewinds to the
			// forward start.
			TW.PlayForward();

			// Disable scripts that will not be animated depending on _tweenGroups.ActiveOnStartup
			TW.enabled = IsActiveOnStartup(TW.tweenGroup);

			// call the tween reset method to make sure that we are in correct state. 
			TW.ResetToBeginning();
		}
	}

	private bool IsActiveOnStartup(int lTweenGroupIndex)
	{
		for (int i = 0; i < _tweenGroups.Length; i++)
		{
			if (_tweenGroups[i].TweenGroupIndex == lTweenGroupIndex)
				return _tweenGroups[i].ActiveOnStartup;
		}
		return false;
	}

	private void TweenGroupFinished(int pGroup, Direction pDirection)
	{
		// Marks the group as stopped before the callback, so a handler that starts the group again
		// sees it playing.
		_animInProgress.CreateNewOrUpdateExisting(pGroup, false);

		if (OnTweenGroupFinished != null)
			OnTweenGroupFinished(pGroup, GetNameFromGroup(pGroup), pDirection);
	}

	/// <summary>
	/// Set all tweens of given group to their animated end point state. We do this by telling the tween group to play in reverse.
	/// </summary>
	public void SetToEnd(string lTweenGroupName)
	{
		SetToEnd(GetGroupFromName(lTweenGroupName));
	}

	/// <summary>
	/// Set all tweens of given group to their animated end point state. We do this by telling the tween group to play in reverse.
	/// </summary>
	public void SetToEnd(int lTweenGroupIndex)
	{
		for (int i = 0; i < _childTweens.Length; i++)
		{
			if (_childTweens[i].tweenGroup == lTweenGroupIndex)
			{
				// Reversing and then resetting puts each tween at its end value, because reverse
				// starts from the end.
				_childTweens[i].PlayReverse();
				_childTweens[i].ResetToBeginning();
				// Disabled so the tween stays at its end state instead of animating back.
				_childTweens[i].enabled = false;
			}
		}
	}

	/// <summary>
	/// Sets the current value of the given tween group to be the end state.
	/// </summary>
	public void SetTweenEndToCurrent(string lTweenGroupName)
	{
		SetTweenEndToCurrent(GetGroupFromName(lTweenGroupName));
	}

	/// <summary>
	/// Sets the current value of the given tween group to be the end state.
	/// </summary>
	public void SetTweenEndToCurrent(int lTweenGroupIndex)
	{
		for (int i = 0; i < _childTweens.Length; i++)
		{
			if (_childTweens[i].tweenGroup == lTweenGroupIndex)
			{
				_childTweens[i].SetEndToCurrentValue();
			}
		}
	}

	public void SetTweenStartToCurrent(string lTweenGroupName)
	{
		SetTweenStartToCurrent(GetGroupFromName(lTweenGroupName));
	}

	public void SetTweenStartToCurrent(int lTweenGroupIndex)
	{
		for (int i = 0; i < _childTweens.Length; i++)
		{
			if (_childTweens[i].tweenGroup == lTweenGroupIndex)
			{
				_childTweens[i].SetStartToCurrentValue();
			}
		}
	}
	 
	/// <summary>
	/// This is the method for playing all of the animations in a tweengroup.
	/// When this function is called the animation will play by iterating through the TweenGroups TweenItem list
	/// and calling PlayForward on each item.
	/// The funcion also takes a boolean as to if you want any tween group to continue playing while this function is called.
	/// If lDisableAllOthers is true then all of the other tween groups will be disabled before calling PlayForwards.
	/// If lDisableAllOthers is false then the new tween Items will be added to a list in addtion to the items already playing.
	/// </summary>
	/// <param name="lTweenGroupName"></param>
	/// <param name="lDisableAllOthers"></param>
	public void PlayTweenGroupForward(string lTweenGroupName, bool lDisableAllOthers = false, bool lResetTween = true)
	{
		PlayTweenGroupForward(GetGroupFromName(lTweenGroupName), lDisableAllOthers, lResetTween);
	}

	/// <summary>
	/// This is the method for playing all of the animations in a tweengroup.
	/// </summary>
	/// <param name="lTweenGroupIndex"></param>
	/// <param name="lDisableAllOthers"></param>
	public void PlayTweenGroupForward(int lTweenGroupIndex, bool lDisableAllOthers = false, bool lResetTween = true)
	{
		GetChildTweens();
		_InternalPlayTweenGroup(lTweenGroupIndex, lDisableAllOthers, true, lResetTween);
	}
	
	/// <summary>
	/// This is the method for playing all of the animations in a tweengroup in reverse.
	/// </summary>
	/// <param name="lTweenGroupName"></param>
	/// <param name="lDisableAllOthers"></param>
	public void PlayTweenGroupReverse(string lTweenGroupName, bool lDisableAllOthers = false, bool lResetTween = true)
	{
		PlayTweenGroupReverse(GetGroupFromName(lTweenGroupName), lDisableAllOthers, lResetTween);
	}
	
	/// <summary>
	/// This is the method for playing all of the animations in a tweengroup in reverse.
	/// </summary>
	/// <param name="lTweenGroupIndex"></param>
	/// <param name="lDisableAllOthers"></param>
	public void PlayTweenGroupReverse(int lTweenGroupIndex, bool lDisableAllOthers = false, bool lResetTween = true)
	{
		GetChildTweens();
		_InternalPlayTweenGroup(lTweenGroupIndex, lDisableAllOthers, false, lResetTween);
	}
	
	/// <summary>
	/// Internal version of the PlayTweenGroup animations. Supports playing both forwards and backwards.
	/// </summary>
	/// <param name="lTweenGroupIndex"></param>
	/// <param name="lDisableAllOthers"></param>
	/// <param name="lPlayForwards"></param>
	private void _InternalPlayTweenGroup(int lTweenGroupIndex, bool lDisableAllOthers, bool lPlayForwards, bool lResetTween = true )
	{
		List<UITweener> relevantTweens = new List<UITweener>();

		// when playing forward, tweens are sorted by delay in descending order; when playing in reverse, in ascending order
		var TWs = lPlayForwards ? _childTweens.OrderByDescending(t => t.delay).ToArray() : _childTweens.OrderBy(t => t.delay).ToArray();
		foreach (var TW in TWs)
		{
			// Children destroyed since the last scan are skipped instead of throwing.
			if (TW == null)
				continue;

			if (TW.tweenGroup == lTweenGroupIndex)
			{
				// Remove duplicates
				TW.RemoveOnFinished(TweenCompleteDelegate);
				TW.AddOnFinished(TweenCompleteDelegate);

				if (lPlayForwards)
				{
					TW.PlayForward();
				}
				else
				{
					TW.PlayReverse();
				}

				// Without a reset, each tween continues from its current position in the new
				// direction.
				if (lResetTween)
				{
					TW.ResetToBeginning();
				}
				
				relevantTweens.Add(TW);
			}
			else
			{
				if (lDisableAllOthers)
				{
					TW.enabled = false;
				}
			}
		}
		
		// No tweens to process. Call callback and be done with it.
		if (relevantTweens.Count == 0)
		{
			Debug.LogWarning(string.Format("Tween group with index {0} has no valid tweens. Calling complete delegate immediately", lTweenGroupIndex));
			// A group with no matching tweens finishes at once, so finish listeners still fire.
			TweenGroupFinished(lTweenGroupIndex, lPlayForwards ? Direction.Forward : Direction.Reverse);
		}
		else
		{
			_animInProgress.CreateNewOrUpdateExisting(lTweenGroupIndex, true);
			
			// Replaces any tracking from an earlier play of the same group, so only the latest
			// play can report an end.
			_tweenCompleteCount.Remove(lTweenGroupIndex);
			_tweenCompleteCount.Add(lTweenGroupIndex, new TweenState() { tweens = relevantTweens, playDirection = lPlayForwards ? Direction.Forward : Direction.Reverse });
		}

		// The start event is raised for both forward and reverse play.
		if (OnTweenGroupStarted != null)
			OnTweenGroupStarted(lTweenGroupIndex, lPlayForwards ? Direction.Forward : Direction.Reverse);
	}
	
	readonly List<int> _keysToRemove = new List<int>();
	void Update()
	{	
		// Iterate through any tweens in progress kept in the tweencomplete dictionary.
		// A group tween will count as being finished once none of its tweens is still running.
		// A tween counts as running if it is active in hierarchy, its component is enabled, it plays once and has a duration above 0.
		foreach(KeyValuePair<int,TweenState> kv in _tweenCompleteCount)
		{
			// A group counts as finished once none of its tweens is still running: each is null,
			// inactive, disabled, not Once-style or has zero duration. Looping tweens therefore
			// never hold a group open.
			if (kv.Value.tweens
				.Any(t => t != null && t.gameObject.activeInHierarchy && t.enabled && t.style == UITweener.Style.Once && t.duration > 0) == false)
			{
				// Keys are collected first because the dictionary cannot change while being
				// enumerated.
				_keysToRemove.Add(kv.Key);
			}
		}
	
		// All tweens from a group are completed so remove it and call the complete function.
		for (int i = 0; i < _keysToRemove.Count; i++)
		{
			// A finish handler may have removed this group or started it again; the check avoids a
			// missing key.
			if (_tweenCompleteCount.ContainsKey(_keysToRemove[i]))
			{
				Direction lDirection = _tweenCompleteCount[_keysToRemove[i]].playDirection;
				_tweenCompleteCount.Remove(_keysToRemove[i]);
				TweenGroupFinished(_keysToRemove[i], lDirection);
			}
		}
		_keysToRemove.Clear();
	}

	/// <summary>
	/// Sample all tweens of a tween group at the given factor.
	/// </summary>
	public void Sample(string tweenGroup, float factor)
	{
		Sample(GetGroupFromName(tweenGroup), factor);
	}

	public void Sample(int tweenGroup, float factor)
	{		
		var TWs = _childTweens.Where(t => t.tweenGroup == tweenGroup);

		foreach (var TW in TWs){
			// Samples without finishing, so completion callbacks are not fired.
			TW.Sample(factor, false);
		}
	}
	
	/// <summary>
	/// Get each tween that is attached to this panel (including children) and that meets the types T restriction.
	/// </summary>
	public T[] GetTweensOfType<T>()
	{
		GetChildTweens();
		
		// Matches the exact type only; subclasses of T are left out.
		return _childTweens.Where(t => t.GetType() == typeof(T)).Cast<T>().ToArray();
	}
	
	/// <summary>
	/// Same as method above but this takes a tween group that the tween must belong too
	/// </summary>
	public T[] GetTweensOfType<T>(string tweenGroup)
	{
		GetChildTweens();
		int groupIndex = GetGroupFromName(tweenGroup);
		return _childTweens.Where(t => t.GetType() == typeof(T) &&  t.tweenGroup == groupIndex).Cast<T>().ToArray();
	}
	
	/// <summary>
	/// This function will disable all tweens of any group
	/// </summary>
	[ContextMenu("Disable All Tweens")]
	private void DisableAllTweens()
	{
		GetChildTweens();

		foreach (var item in _childTweens)
		{
			item.enabled = false;
		}
	}
}
