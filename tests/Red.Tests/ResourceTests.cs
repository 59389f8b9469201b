/*
 * xUnit tests for ResManager bundles and TextManager dictionaries, using real bundles or files
 * written by Game.TempResources. Starting a bundle with ResManager.Load is not enough on its own:
 * Game.LoadBundle finishes it. Unloads take effect only on the next ResManager.Update.
 */
using System.Xml;
using UnityEngine;
using Xunit;

public class ResourceTests
{
	public ResourceTests() { Game.Reset(); }
	
	[Fact]
	public void TheMenuBundleGivesTheTitleTextsAndAnEmptyTextForAnUnknownKey()
	{
		ResManager.Instance.Load("Menu");
		// After Load alone, the bundle is not yet reported as loaded. Game.LoadBundle on the next
		// line completes it.
		Assert.False(ResManager.Instance.IsLoaded("Menu"));
		Game.LoadBundle("Menu");
		TextManager.Instance.Add("Menu", string.Empty);
		Assert.Equal("New game", TextManager.Instance.GetText("newMesg", "Dictionary", "Menu"));
		// An unknown key gives an empty string rather than throwing.
		Assert.Equal(string.Empty, TextManager.Instance.GetText("noSuchKey", "Dictionary", "Menu"));
	}
	
	[Fact]
	public void ANamedDictionaryUnloadedOrRemovedComesBackWhenLoadedOrAddedAgain()
	{
		TextManager.Instance.Load("Chap1", "Help");
		// Loading again after an unload must bring the Help texts back.
		TextManager.Instance.Unload("Chap1", "Help");
		TextManager.Instance.Load("Chap1", "Help");
		Assert.Equal("Every cell of the board must be lit.", TextManager.Instance.GetText("HELP_VIGIRAMA_2", "Help", "Chap1"));
		
		ResManager.Instance.Load("Menu");
		Game.LoadBundle("Menu");
		TextManager.Instance.Add("Menu", "Dictionary");
		TextManager.Instance.Remove("Menu", "Dictionary");
		TextManager.Instance.Add("Menu", "Dictionary");
		Assert.Equal("New game", TextManager.Instance.GetText("newMesg", "Dictionary", "Menu"));
	}
	
	[Fact]
	public void AWrittenNewLineBecomesANewLine()
	{
		// The "#" line is skipped. In "line=one\ntwo = three", the written backslash-n becomes a
		// newline, and only the first "=" separates key from value, so the later " = " stays in
		// the text.
		Game.TempResources("Chap/US/Dictionary/Dialog.txt", "# comment\nline=one\\ntwo = three\n");
		TextManager.Instance.Load("Chap", string.Empty);
		Assert.Equal("one\ntwo = three", TextManager.Instance.GetText("line", "Dialog", "Chap"));
	}
	
	[Fact]
	public void MergedXMLPutsTheLastLoadedBundleFirstAndDoesNotGrow()
	{
		Game.TempResources("A/Standard/Tables/XML/Dialog.xml", "<Dialogs><Dialog name='a'/></Dialogs>",
			"B/Standard/Tables/XML/Dialog.xml", "<Dialogs><Dialog name='b'/></Dialogs>");
		ResManager.Instance.Load("A");
		ResManager.Instance.Load("B");
		Game.LoadBundle("A");
		Game.LoadBundle("B");
		XmlDocument first = ResManager.Instance.GetXML("Dialog");
		XmlDocument second = ResManager.Instance.GetXML("Dialog");
		// B was loaded last and its entry comes first. The equal second read shows that calling
		// GetXML again does not add the entries twice.
		Assert.Equal("<Dialogs><Dialog name=\"b\" /><Dialog name=\"a\" /></Dialogs>", first.OuterXml);
		Assert.Equal(first.OuterXml, second.OuterXml);
	}
	
	[Fact]
	public void AnUnloadedBundleLeavesAfterTheNextUpdate()
	{
		ResManager.Instance.Load("Menu");
		Game.LoadBundle("Menu");
		ResManager.Instance.Unload("Menu");
		// Unload does not act at once. The bundle counts as unloaded, and no longer loaded, only
		// after Update.
		Assert.False(ResManager.Instance.IsUnloaded("Menu"));
		ResManager.Instance.Update();
		Assert.True(ResManager.Instance.IsUnloaded("Menu"));
		Assert.False(ResManager.Instance.IsLoaded("Menu"));
	}
	
	[Fact]
	public void AUserBundleServesItsTexturesByAssetNameOnceLoaded()
	{
		// The texture file is empty, and the asset is looked up by its short name "Red_Neutral"
		// rather than its path.
		Game.TempResources("Common/Standard/Characters/Red/Red_Neutral.png", "");
		ResManager.Instance.CreateBundle("mgdTest");
		ResManager.Instance.AddTextureToBundles("Common/Standard/Characters/Red/Red_Neutral", "mgdTest");
		Assert.False(ResManager.Instance.IsLoaded("mgdTest"));
		ResManager.Instance.LoadBundle("mgdTest");
		ResManager.Instance.Update();
		Assert.True(ResManager.Instance.IsLoaded("mgdTest"));
		Assert.Equal("Red_Neutral", ResManager.Instance.GetTexture("Red_Neutral").name);
		
		// A user bundle with no textures still reports as loaded after LoadBundle and Update.
		ResManager.Instance.CreateBundle("empty");
		ResManager.Instance.LoadBundle("empty");
		ResManager.Instance.Update();
		Assert.True(ResManager.Instance.IsLoaded("empty"));
	}
}
