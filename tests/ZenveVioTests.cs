/*
 * Covers the ZenveVio base helpers: MonoBehaviour and asset singletons, the object pool, and the
 * hierarchy-wide handler search UnknownReceiver. Each test starts from Engine.Reset, points
 * Resources.Root at a fresh temporary folder and counts logged errors through LoggedErrors.
 * Dispose restores the old root and deletes the folder, so asset files never reach later tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using ZenveVio;
using ZenveVio.Utilities;
using Object = UnityEngine.Object;

public class TestDirector : ZenveVio.SingletonMonoBehaviour<TestDirector>
{
}

public class TestSettings : Singleton<TestSettings>
{
	public int m_Goals;
	public int m_Initialized;

	/// <summary>
	/// Counts calls so the tests can check that Initialize runs once per created instance.
	/// </summary>
	protected override void Initialize() { m_Initialized++; }
}

public interface ITestReceiver : IEventSystemHandler
{
}

public class TestReceiver : MonoBehaviour, ITestReceiver
{
}

public class TestPooled : Pool<TestPooled>.Poolable
{
	public int m_Returned;

	protected override void OnReturnedToPool() { m_Returned++; }
}

public class ZenveVioTests : IDisposable
{
	readonly LoggedErrors m_Errors;
	readonly string m_OldRoot = Resources.Root;
	readonly string m_Root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

	public ZenveVioTests()
	{
		Engine.Reset();
		Directory.CreateDirectory(m_Root);
		Resources.Root = m_Root;
		m_Errors = new LoggedErrors();
	}

	public void Dispose()
	{
		m_Errors.Dispose();
		Resources.Root = m_OldRoot;
		Directory.Delete(m_Root, true);
	}

	[Fact]
	public void MonoBehaviourSingletonKeepsTheFirstToWakeAndDestroysLaterOnes()
	{
		GameObject lHidden = new GameObject("Hidden");
		lHidden.SetActive(false);
		// A component on an inactive object has not woken yet, so it does not claim Instance.
		TestDirector lLate = lHidden.AddComponent<TestDirector>();
		Assert.Null(TestDirector.Instance);
		TestDirector lFirst = new GameObject("First").AddComponent<TestDirector>();
		Assert.Same(lFirst, TestDirector.Instance);

		// Waking second makes it a duplicate: by the next frame it and its object are destroyed,
		// and exactly one error is logged.
		lHidden.SetActive(true);
		Assert.True(lLate != null);
		Engine.Frame();
		Assert.True(lLate == null && lHidden == null);
		Assert.Same(lFirst, TestDirector.Instance);
		Assert.Single(m_Errors);

		// Once the holder is destroyed, Instance reads null.
		Object.Destroy(lFirst.gameObject);
		Engine.Frame();
		Assert.Null(TestDirector.Instance);
	}

	[Fact]
	public void SingletonAssetLoadsByTypeNameAndAgainOnceDestroyed()
	{
		// With no asset file present, Instance creates a fallback, logs one error and calls
		// Initialize once.
		TestSettings lFallback = TestSettings.Instance;
		Assert.Single(m_Errors);
		Assert.Equal(1, lFallback.m_Initialized);
		Assert.Same(lFallback, TestSettings.Instance);

		// The file name is the type name plus ".asset.json". After the fallback is destroyed, the
		// next Instance reads m_Goals from the file without logging a new error.
		File.WriteAllText(Path.Combine(m_Root, "TestSettings.asset.json"), "{\"m_Goals\":3}");
		Object.Destroy(lFallback);
		Engine.Frame();
		TestSettings lLoaded = TestSettings.Instance;
		Assert.Equal(3, lLoaded.m_Goals);
		Assert.Equal(1, lLoaded.m_Initialized);
		Assert.Single(m_Errors);
	}

	[Fact]
	public void PoolHandsOutTakesBackOnceAndDropsPastCapacity()
	{
		Pool<TestPooled> lPool = new Pool<TestPooled>(1, () => new TestPooled());
		TestPooled a = lPool.Instance, b = lPool.Instance;
		Assert.NotSame(a, b);
		// a fills the single slot, so b's return still runs its hook, but b is never handed out
		// again.
		a.ReturnToPool();
		b.ReturnToPool();
		// A second return of a is ignored, leaving its count at 1.
		a.ReturnToPool();
		Assert.Equal(1, a.m_Returned);
		Assert.Equal(1, b.m_Returned);
		// Disposing c returns it, so the next Instance hands out a again.
		using (TestPooled c = lPool.Instance)
			Assert.Same(a, c);
		Assert.Same(a, lPool.Instance);
		Assert.NotSame(b, lPool.Instance);
	}

	static TestReceiver Receiver(GameObject lParent, string lName)
	{
		GameObject lObject = new GameObject(lName);
		lObject.transform.SetParent(lParent.transform, false);
		return lObject.AddComponent<TestReceiver>();
	}

	[Fact]
	public void UnknownReceiverReachesInactiveHandlersOnlyWhenAsked()
	{
		GameObject lRoot = new GameObject("Root");
		TestReceiver lOn = Receiver(lRoot, "On");
		TestReceiver lOff = lOn.gameObject.AddComponent<TestReceiver>();
		lOff.enabled = false;
		TestReceiver lHidden = Receiver(lRoot, "Hidden");
		TestReceiver lDeep = Receiver(lHidden.gameObject, "Deep");
		lHidden.gameObject.SetActive(false);

		var lAll = new List<ITestReceiver>();
		lRoot.UnknownReceiver<ITestReceiver>(r => lAll.Add(r));
		// The default search yields every handler in hierarchy order, including disabled
		// components and inactive objects; passing false keeps only the enabled one on an active
		// object.
		Assert.Equal(new ITestReceiver[] { lOn, lOff, lHidden, lDeep }, lAll);
		var lActive = new List<ITestReceiver>();
		lRoot.UnknownReceiver<ITestReceiver>(r => lActive.Add(r), false);
		Assert.Equal(new ITestReceiver[] { lOn }, lActive);
	}
}
