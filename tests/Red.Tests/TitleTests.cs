/*
 * Boots the title scene, taps its slot, delete and message buttons, and checks which SaveManager
 * slots hold data. Title() boots, then waits until the title waits for a tap, so every test starts
 * from an idle menu.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class TitleTests
{
	public TitleTests() { Game.Reset(); }
	
	// The boot scene, then frames until the title screen waits for a tap
	static ITitle Title()
	{
		Scenes.Boot();
		Assert.True(Scenes.RunUntil(() => GameObject.Find("/ITitle") != null && GameObject.Find("/ITitle").GetComponent<ITitle>().IsWaiting()));
		return GameObject.Find("/ITitle").GetComponent<ITitle>();
	}
	
	[Fact]
	public void ATapOnAnEmptySlotStartsANewGameInThatSlotAndTheMenuStops()
	{
		ITitle title = Title();
		// Reads the Red component's private menu session by reflection to watch it unload.
		MenuSession menu = (MenuSession)typeof(Red).GetField("m_MenuSession", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameObject.Find("/Red").GetComponent<Red>());
		Assert.True(menu.IsLoaded());
		Assert.Equal("New game", title.btSlot1Text.text);
		Scenes.Tap(title.btSlot1.transform.position);
		Assert.True(Scenes.RunUntil(() => GameObject.Find("/ITitle") == null));
		Assert.True(Scenes.RunUntil(() => !menu.IsLoaded()));
		Assert.True(Scenes.RunUntil(() => !ResManager.Instance.IsUnloaded("P1_Red")));
		// Saving a value makes the slot's save exist, and it lands in slot 1, the slot tapped.
		SaveManager.Instance.SaveData("probe", 1);
		Assert.True(SaveManager.Instance.SaveExists(1));
		Assert.False(SaveManager.Instance.SaveExists(0));
	}
	
	[Fact]
	public void ASavedSlotReadsContinueAndErasingItAfterTheConfirmRemovesItsSave()
	{
		// A saved stage before booting makes slot 0 a saved slot that reads Continue.
		SaveManager.Instance.SaveData(GameSession.SAVED_STAGE_KEY, 4);
		ITitle title = Title();
		Assert.Equal("Continue", title.btSlot0Text.text);
		Assert.Equal("New game", title.btSlot1Text.text);
		
		// Delete only opens the confirm box; the save goes on the confirm tap.
		Scenes.Tap(title.btSlot0Delete.transform.position);
		Assert.True(title.confirm.activeSelf);
		Scenes.Tap(title.btConfirm.transform.position);
		Assert.False(SaveManager.Instance.SaveExists(0));
		Assert.Equal("New game", title.btSlot0Text.text);
		Assert.True(title.menu.activeSelf);
	}
	
	[Fact]
	public void AYesNoMessageKeepsTheAnswerItWasClosedWith()
	{
		ITitle title = Title();
		foreach (bool bYes in new[] { true, false })
		{
			// The same message runs twice, answered yes then no, and a yes/no message hides its OK
			// button.
			title.uiMsg.Launch("PurchaseCancel", EMessageType.MESSAGE_YESNO);
			Assert.True(Scenes.RunUntil(() => title.uiMsg.IsWaiting()));
			Assert.False(title.uiMsg.ColliderOK.gameObject.activeSelf);
			Scenes.Tap((bYes ? title.uiMsg.ColliderYes : title.uiMsg.ColliderNo).transform.position);
			Assert.True(Scenes.RunUntil(() => title.uiMsg.IsStopped()));
			Assert.Equal(bYes, title.uiMsg.IsYes());
		}
	}
	
	[Fact]
	public void ASlotIsReadBackByANewSaveManagerAndKeepsToItsSlot()
	{
		SaveManager.Instance.Load(1);
		SaveManager.Instance.SaveData("P1_Bridge", 3);
		// The false third argument leaves this key out of what a new manager reads back, as the 0
		// below shows.
		SaveManager.Instance.SaveData("NOTEPAD", 1, false);
		// A new SaveManager that keeps the stored slots.
		Game.Reset(false);
		SaveManager.Instance.Load(1);
		Assert.Equal(3, SaveManager.Instance.GetSavedData("P1_Bridge"));
		Assert.Equal(0, SaveManager.Instance.GetSavedData("NOTEPAD"));
		SaveManager.Instance.Load(0);
		// Slot 0 does not see slot 1's key.
		Assert.Equal(0, SaveManager.Instance.GetSavedData("P1_Bridge"));
	}
}
