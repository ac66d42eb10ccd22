/*
 * Holds the labels and buttons of a bulk-sell confirmation popup. Init writes zero into the four
 * per-rarity count labels and the four currency labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardCollectionBulkSellConfirmPopup : PopupBase
{
	public CardCollectionBulkSellConfirmPopup()
	{
	}

	public void Init()
	{
		this.txtCountN.SetText(0);
		this.txtCountR.SetText(0);
		this.txtCountSR.SetText(0);
		this.txtCountUR.SetText(0);
		this.txtGold.SetText(0);
		this.txtEther.SetText(0);
		this.txtSuperEther.SetText(0);
		this.txtUltraEther.SetText(0);
	}

	public Button btnClose;

	public Text txtMain;

	public Text txtAlert;

	public Text txtCountN;

	public Text txtCountR;

	public Text txtCountSR;

	public Text txtCountUR;

	public Text txtGold;

	public Text txtEther;

	public Text txtSuperEther;

	public Text txtUltraEther;

	public Button btnCancel;

	public Button btnOk;

	public bool flagInit;
}
