/*
 * Points Resources.Root at a fresh temporary folder holding ui/menus/Title.txt. It then checks how
 * ResourceAdapterCustomRoot joins its root with a path, for both immediate and frame-based loads.
 * Dispose restores the previous root and deletes the folder.
 */
using System;
using System.IO;
using BrivaRo.TalnoDex;
using UnityEngine;
using Xunit;

public class ResourceAdapterTests : IDisposable
{
	readonly string m_OldRoot = Resources.Root;
	readonly string m_Root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

	public ResourceAdapterTests()
	{
		Engine.Reset();
		Directory.CreateDirectory(Path.Combine(m_Root, "ui", "menus"));
		File.WriteAllText(Path.Combine(m_Root, "ui", "menus", "Title.txt"), "Kick off");
		Resources.Root = m_Root;
	}

	public void Dispose()
	{
		Resources.Root = m_OldRoot;
		Directory.Delete(m_Root, true);
	}

	[Fact]
	public void LoadsUnderTheRootAtOnceOrOverAFrame()
	{
		// Worked: root " ui " with "menus/Title" finds ui/menus/Title.txt, so the spaces around
		// the root do not stop the lookup, and the path is given without the .txt extension.
		IResourceAdapter lAdapter = new ResourceAdapterCustomRoot(" ui ");
		Assert.Equal("Kick off", ((TextAsset)lAdapter.Load("menus/Title", typeof(TextAsset))).text);
		Assert.NotNull(new ResourceAdapterCustomRoot("ui/").Load("menus/Title", typeof(TextAsset)));
		Assert.NotNull(new ResourceAdapterCustomRoot("").Load("ui/menus/Title", typeof(TextAsset)));
		// Under root ui, "Title" alone names no file, so Load returns null.
		Assert.Null(lAdapter.Load("Title", typeof(TextAsset)));

		IResourceAdapterRequest lRequest = lAdapter.LoadAsync("menus/Title", typeof(TextAsset));
		// The async request completes only on the next engine frame, and then reports progress 1.
		Assert.False(lRequest.IsDone());
		Engine.Frame();
		Assert.True(lRequest.IsDone());
		Assert.Equal(1f, lRequest.Progress());
		Assert.Equal("Kick off", ((TextAsset)lRequest.Asset).text);

		// Assert.Throws requires exactly Exception, not a subtype; both a leading slash and a
		// backslash in the root are refused.
		Assert.Throws<Exception>(() => new ResourceAdapterCustomRoot("/ui"));
		Assert.Throws<Exception>(() => new ResourceAdapterCustomRoot("ui\\menus"));
	}
}
