// In-level purchases and effects: moves bought when they run out, boosters bought from an empty item slot, and the
// bonus popout that closes on its animation's event. The level's board and map come from another task: the tests set
// PPlayManager / PUserManager / PItemManager state directly and hold only the HUD objects the level classes find.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	const string HUD =
		"Camera : Camera, UICamera\n" +
		"Panel (Popup)/Popup :\n" +
		"Panel (Popup upper)/Popup :\n" +
		"Panel (HUD)/Anchor (Top)/Moves : PHudMoves\n" +
		"Panel (HUD)/Anchor (Bottom)/Item : PHudItemSlots\n" +
		"Panel (HUD)/Anchor (Bottom)/Item/Item-4 : PUIItemSlot\n" +
		"Panel (HUD)/Anchor (Bottom)/Item/PHudItemSlots.uiItemSlot = [1]\n" +
		"Panel (HUD)/Anchor (Bottom)/Item/PHudItemSlots.uiItemSlot[0] = Panel (HUD)/Anchor (Bottom)/Item/Item-4\n" +
		"Panel (Slot) :\n";

	public LevelTests()
	{
		// what the Level scene holds for these classes: the popup parents, the moves HUD and the booster slots
		PrefabView.Spawn(PrefabView.Build(HUD, "UI Root (2D)"));
		UI.hudMoves = GameObject.Find("UI Root (2D)/Panel (HUD)/Anchor (Top)/Moves").GetComponent<PHudMoves>();
	}

	void AssertNothingThrown()
	{
		Assert.DoesNotContain("Exception:", m_log.ToString());
	}

	static PUIManager UI { get { return GSingletonMono<PUIManager>.Inst; } }
	static PPlayManager Play { get { return GSingletonMono<PPlayManager>.Inst; } }
	static PUserManager User { get { return GSingletonMono<PUserManager>.Inst; } }
	static PItemManager Items { get { return GSingletonMono<PItemManager>.Inst; } }

	// the level has just used its last move: PPlayManager enters its failure state, which offers more moves
	static PUIPopupOutOfMoves RunOutOfMoves()
	{
		Play.moveLimit = 1;
		Play.moveLimit = 0;
		Play.state = PPlayManager.E_STATE.Failure;
		typeof(PPlayManager).GetMethod("_NextState", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Play, null);
		EngineLoop.Frames(2);
		PUIPopupOutOfMoves popup = UI.uiPopupOutOfMoves;
		Assert.True(popup.gameObject.activeSelf);
		return popup;
	}

	[Fact]
	public void OutOfMoves_BuyingExtraMovesAddsThemAndTakesTheBerries()
	{
		User.Berry = PConfig.ADD_MOVE_BERRY + 3;
		Play.isMovesAds = false;
		PUIPopupOutOfMoves popup = RunOutOfMoves();
		Assert.False(popup.goFree.activeSelf);		// the free moves were used already

		popup.OnBuy();

		Assert.Equal(PConfig.ADD_MOVE, Play.moveLimit);
		Assert.Equal(PConfig.ADD_MOVE.ToString(), UI.hudMoves.lbMoves.text);
		Assert.Equal(3, User.Berry);
		Assert.False(popup.gameObject.activeSelf);
		Assert.Equal(PPlayManager.E_STATE.Idle, Play.state);		// play goes on instead of failing
		AssertNothingThrown();
	}

	[Fact]
	public void OutOfMoves_TooFewBerriesBuyNothingAndClosingFailsTheLevel()
	{
		User.Berry = PConfig.ADD_MOVE_BERRY - 1;
		Play.isMovesAds = false;
		PUIPopupOutOfMoves popup = RunOutOfMoves();

		popup.OnBuy();

		Assert.Equal(0, Play.moveLimit);
		Assert.Equal(PConfig.ADD_MOVE_BERRY - 1, User.Berry);
		Assert.True(popup.gameObject.activeSelf);
		PUIPopupNotEnoughBerryForShop notEnough = UI.uiPopupNotEnoughBerryForShop;
		Assert.True(notEnough.gameObject.activeSelf);
		Assert.Equal((PConfig.ADD_MOVE_BERRY - 1).ToString(), notEnough.uiLabelBerry.text);
		Assert.Equal("1", notEnough.uiLabelNeed.text);

		notEnough.OnClose();
		popup.OnClose();
		Assert.False(popup.gameObject.activeSelf);
		Assert.Equal(PPlayManager.E_STATE.Failure, Play.state);
		Assert.Equal(0, Play.moveLimit);
		AssertNothingThrown();
	}

	[Fact]
	public void OutOfMoves_FreeMovesAreGivenOncePerLevel()
	{
		User.Berry = 0;
		Play.isMovesAds = true;
		PUIPopupOutOfMoves popup = RunOutOfMoves();
		Assert.True(popup.goFree.activeSelf);

		popup.OnFree();
		Assert.Equal(PConfig.ADD_MOVE_FREE, Play.moveLimit);
		Assert.Equal(0, User.Berry);
		Assert.Equal(PPlayManager.E_STATE.Idle, Play.state);

		popup = RunOutOfMoves();
		Assert.False(popup.goFree.activeSelf);
		popup.OnFree();
		Assert.Equal(0, Play.moveLimit);
		Assert.True(popup.gameObject.activeSelf);
		AssertNothingThrown();
	}

	[Fact]
	public void BoosterBoughtInLevel_LandsInTheSlotAndTakesItsPrice()
	{
		PBooster bomb = GSingletonMono<PCsvManager>.Inst.csvBooster.Get(PItemManager.E_TYPE.Bomb);
		if (null == bomb)
		{
			// Booster.csv not written yet: the bomb's row as the table gives it
			GSingletonMono<PCsvManager>.Inst.csvBooster.Parse("item,itemQty,berryQty,name\nBooster-4,3,16,Bomb\n");
			bomb = GSingletonMono<PCsvManager>.Inst.csvBooster.Get(PItemManager.E_TYPE.Bomb);
		}
		Assert.True(0 < bomb.price && 0 < bomb.count);

		PUIItemSlot slot = UI.hudItemSlots.uiItemSlot[0];
		slot.type = PItemManager.E_TYPE.Bomb;
		Assert.True(slot.goBuy.activeSelf);		// none left: the slot offers to buy

		// what the slot's click opens when it is empty
		PUIPopupBossterPurchase popup = UI.uiPopupBossterPurchase;
		popup.uiItemSlot = slot;
		popup.type = PItemManager.E_TYPE.Bomb;
		popup.gameObject.SetActive(true);
		Assert.Equal(bomb.price.ToString(), popup.uiLabelBerry.text);

		User.Berry = bomb.price - 1;
		popup.OnBuy();
		Assert.Equal(0, Items.GetAmount(PItemManager.E_TYPE.Bomb));
		Assert.Equal(bomb.price - 1, User.Berry);
		Assert.True(UI.uiPopupNotEnoughBerryForShop.gameObject.activeSelf);
		UI.uiPopupNotEnoughBerryForShop.OnClose();

		User.Berry = bomb.price + 5;
		popup.OnBuy();
		Assert.Equal(5, User.Berry);
		Assert.Equal(bomb.count, Items.GetAmount(PItemManager.E_TYPE.Bomb));
		Assert.Equal(bomb.count.ToString(), slot.uiLabelAmount.text);
		Assert.True(slot.goAmount.activeSelf);
		Assert.False(slot.goBuy.activeSelf);
		Assert.False(popup.gameObject.activeSelf);
		AssertNothingThrown();
	}

	[Fact]
	public void BonusPopout_ClosesWhenItsAnimationEventComes()
	{
		PUIPopupBonus bonus = UI.uiPopupBonus;
		bonus.gameObject.SetActive(true);
		EngineLoop.Frames(1);
		Assert.True(bonus.gameObject.activeSelf);

		EngineLoop.Frames(Animator.EventDelayFrames + 2);
		Assert.False(bonus.gameObject.activeSelf);		// what OnSuccessState waits for

		bonus.gameObject.SetActive(true);				// shown again at the next clear
		EngineLoop.Frames(Animator.EventDelayFrames + 3);
		Assert.False(bonus.gameObject.activeSelf);
		AssertNothingThrown();
	}

	// a one-row board of three pets (the level file comes from another task)
	static PBlockSlot[] Board()
	{
		PMapData map = GSingletonMono<PBlockManager>.Inst.map;
		map.width = 3;
		map.height = 1;
		map.petCount = 3;
		map.data = new PMapData.E_TYPE[] { PMapData.E_TYPE.BLOCK, PMapData.E_TYPE.BLOCK, PMapData.E_TYPE.BLOCK };
		map.createItem = new bool[3];
		map.missionType = new EMission[3];
		GSingletonMono<PBlockManager>.Inst.LoadSlot();
		PBlockSlot[] slots = GSingletonMono<PBlockManager>.Inst.slots;
		for (int i = 0; i < slots.Length; ++i)
			PBlockItem.Create(slots[i], PMapData.E_TYPE.BLOCK, Vector3.zero, i + 1);
		return slots;
	}

	[Fact]
	public void Effects_ActOnTheirTargetSlotWhenTheirAnimationEventComes()
	{
		PBlockSlot[] slots = Board();

		// the bonus at a clear: the pet becomes a special, and the effect ends
		PFXAnimation bonus = PFXAnimation.Create("Prefabs/Fx/Bonus/Fx BonusBlock Show", slots[1].tmCache, slots[1], (int)PMapData.E_TYPE.Special_Bomb);
		EngineLoop.Frames(1);
		Assert.Equal(PMapData.E_TYPE.BLOCK, slots[1].item.mapType);		// not before the event
		EngineLoop.Frames(Animator.EventDelayFrames + 2);
		Assert.Equal(PMapData.E_TYPE.Special_Bomb, slots[1].item.mapType);
		Assert.False(bonus.gameObject.activeInHierarchy);

		// a zombie's heal: its bullet flies to the hurt zombie, restores it and lets the board go on
		PBlockItem zombie = slots[2].item;
		zombie.type = PBlockItem.E_TYPE.Monser;
		zombie.maxHP = 3;
		zombie.hp = 1;
		slots[2].wait++;
		PFXAnimation attack = PFXAnimation.Create("Prefabs/Fx/Zombie/Zombie-1/Fx-Zombie-0", slots[0].tmCache, slots[2], (int)PBlockItem.E_ATTACK.Heal);
		attack.aniTrigger = "ZombieBullet(HP) Arrived";
		attack.bullet = "Prefabs/Fx/Zombie/Zombie-3/Fx-ZombieBullet (HP)";
		EngineLoop.Wait(1f);
		Assert.Equal(3, zombie.hp);
		Assert.False(GSingletonMono<PBlockManager>.Inst.IsSlotWait());
		Assert.False(attack.gameObject.activeInHierarchy);

		// the unicorn's thunder: the slot it holds is let go once the pet there is hit
		slots[0].wait++;
		PFXBullet thunder = PFXBullet.Create("Prefabs/Fx/Block/Unicorn/Fx-Unicorn-1", slots[2].tmCache, slots[0]);
		EngineLoop.Wait(1f);
		Assert.False(GSingletonMono<PBlockManager>.Inst.IsSlotWait());
		Assert.False(thunder.gameObject.activeInHierarchy);
		AssertNothingThrown();
	}
}
