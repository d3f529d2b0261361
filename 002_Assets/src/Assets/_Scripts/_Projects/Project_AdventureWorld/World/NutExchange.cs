/*
 * Lets the player trade chestnuts for berries at a fixed 2:1 rate. Each button handler sets the
 * requested nut count, halves it for the berry reward, and passes both to exchange. That method
 * either deducts the nuts, queues the berries as an exchange mail and shows a result popup, or
 * shows a not-enough popup instead. Enabling the panel refreshes the nut label and registers
 * OnClose with the escape manager, and disabling it pops that entry, so the two stay paired.
 */
using UnityEngine;

public class NutExchange : PUIBase
{
    public UILabel currentNutQty;
    public int requestNut = 0;
    public int rewardBerry = 0;


    public override void Awake()
    {
        base.Awake();
    }

    public override void OnEnable()
    {
        base.OnEnable();

        showNutQty();
        
        PEscapeManager.Inst.Push(gameObject, "OnClose");
    }

    void OnDisable()
    {
        PEscapeManager.Inst.Pop(gameObject);
    }

    public void OnClose()
	{
		PWorldMapUIManager.Inst.uiPopupExchange.gameObject.SetActive(false);
    }

    public void showNutQty()
    {
        currentNutQty.text = string.Format(Localization.Get("Exchange_Desc_CurrentQty"), PUserManager.Inst.Chestnut);
    }

	public void Btn6()
	{
		requestNut = 6;
        // Integer division: 6 nuts give 3 berries, 12 give 6, 20 give 10 and 40 give 20.
        rewardBerry = requestNut / 2;
        exchange(requestNut, rewardBerry);
    }

	public void Btn12()
	{
        requestNut = 12;
        rewardBerry = requestNut / 2;
        exchange(requestNut, rewardBerry);
    }

	public void Btn20()
	{
        requestNut = 20;
        rewardBerry = requestNut / 2;
        exchange(requestNut, rewardBerry);
    }

	public void Btn40()
	{
        requestNut = 40;
        rewardBerry = requestNut / 2;
        exchange(requestNut, rewardBerry);
    }

    private void exchange(int nutQty, int berryQty)
    {
        // An equal count passes: holding 6 nuts with a 6-nut request goes through and leaves 0.
        if (PUserManager.Inst.Chestnut >= nutQty)
        {
			PUserManager.Inst.Chestnut -= nutQty;

			// The berries are delivered as a mailbox entry, not added to the inventory here.
			PMailBoxManager.Inst.Add(PMailBoxManager.E_TYPE.E_EXCHANGE, PItemManager.E_TYPE.Berry, berryQty, 0);

			PWorldMapUIManager.Inst.uiPopupGetNutAlert.gameObject.SetActive(true);
			PWorldMapUIManager.Inst.uiPopupGetNutAlert.Init(nutQty, berryQty);

			// The label is redrawn after the deduction so it shows the new balance.
			showNutQty();
		}
		else
		{
			showNotEnoughNut(PUserManager.Inst.Chestnut);
		}
	}

	private void showNotEnoughNut(int myNut)
	{
		PWorldMapUIManager.Inst.uiPopupNotenoughNut.gameObject.SetActive(true);
		PWorldMapUIManager.Inst.uiPopupNotenoughNut.Init(myNut);
    }
}
