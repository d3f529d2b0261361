// kind of a timed event (PGameEventManager.EventList)
public enum EType {
	None = 0,
}

// what an event reward gives (PGameEventManager.EventReward): a booster of PItemManager's, clovers, hearts or strawberries
public enum RewardType {
	None = 0,
	Booster0,
	Booster1,
	Booster2,
	Booster3,
	Booster4,
	Booster5,
	Item_Clover,
	Item_Heart,
	Item_StarwBerry,
}
