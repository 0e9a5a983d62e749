/*
 * Drives one in-game consumable button. It shows how many of a configured consumable the player
 * owns, shades an overlay while the item recharges, and on click either hands a new item to the
 * game or opens a purchase confirmation. setGame must run first, because it caches the game and
 * the overlay, lock and label sprites that setItemFromEntry and setFade use. The turn counters are
 * reset only when a different entry is assigned, advanced by turnUsed and reset by setUsed, and
 * setFade turns them into the overlay's fill. A successful purchase adds one unit, redraws the
 * button and starts the consumable flow on the game.
 */
using UnityEngine;
using com.valnoza.config.generated;

public class ConsumableButtonGame:ConsumableButtonPopup {
	
	/// <summary>
	/// Game the button reports to. setGame's null check sets it once and also keeps the click
	/// listener from being added twice.
	/// </summary>
	private GameConnect _Game;
	private ConsumableItem _Item;
	
	private static readonly Color OVERLAY_COLOR = new Color(0.3f,0.3f,0.3f,0.5f);
	
	private UISprite _Overlay;
	private UILabel  _Label;
	
	/// <summary>
	/// Recharge counters. The button can be used once _TurnsPassed reaches _TurnsCoolDown, and
	/// their ratio sets the overlay fill.
	/// </summary>
	private int _TurnsPassed;
	private int _TurnsCoolDown;

	public void setGame(GameConnect game){
		if(_Game == null) {
			_Game = game;
			GetComponent<InteractiveObject>().addEventListener("OnClick", onClick);
		}
		// These child lookups run on every call, so the sprite references are refreshed even when
		// the game is already set.
		_Overlay = transform.FindChild("Overlay").GetComponent<UISprite>();
		_Overlay.color = OVERLAY_COLOR;
		_LockOverlay = transform.FindChild("LockOverlay").GetComponent<UISprite>();
		_Label = _LabelBG.transform.FindChild("Label").GetComponent<UILabel>();
	}

	public override void setItemFromEntry(ConsumablesEntry e, bool sparkle, bool unlocked){
		// Only a new entry resets the counters, both to RechargeTurns+1, so it starts fully
		// recharged. Re-applying the same entry, as after a purchase, keeps the cooldown progress.
		if(e != null && _Entry != e){
			_TurnsPassed = _TurnsCoolDown = e.RechargeTurns+1;
		}

		_Unlocked = unlocked;
		_Entry = e;
		_Owned = false;
		
		if(e != null) {
		
			_LabelBG.gameObject.SetActive(false);
			_LockOverlay.gameObject.SetActive(!unlocked);
			int itemCount = PlayerProfile.Instance.Inventory.getItemCount(e.Id);
			
			_Button.spriteName = e.IconGameBG;
			_Overlay.spriteName = e.IconGameBG;
			// With none owned, the label background becomes a blue badge with a plus sign and no
			// count, shown only when unlocked.
			if (itemCount == 0) {
				_LabelBG.gameObject.SetActive(unlocked);
				_LabelBG.spriteName = LABEL_GB_BLUE;
				_Highlight.gameObject.SetActive(false);
				_Plus.gameObject.SetActive(true);
				_Label.enabled = false;
			}
			else {
				_Owned = true;
				_LabelBG.gameObject.SetActive(unlocked);
				_LabelBG.spriteName = LABEL_GB_GREEN;
				_Label.fontSize = 70;
				_Label.text = itemCount.ToString();
				_Label.enabled = true;
				_Highlight.gameObject.SetActive(sparkle);
				_Plus.gameObject.SetActive(false);
			}
		}
		else {
			// A null entry hides the button itself.
			_Button.gameObject.SetActive(false);

		}
	
		setFade();
	}

	public void turnUsed(){
		_TurnsPassed++;

		setFade();
	}

	public void setUsed(){
		_TurnsPassed = 1;

		setFade();
	}

	private void setFade(){
		// Before any entry is set, both counters are 0, so this branch clears the overlay instead
		// of dividing by zero.
		if(_TurnsCoolDown == 0){
			_Overlay.fillAmount = 0;
		} else {
			// Example: RechargeTurns 2 gives a cooldown of 3. After setUsed the fill is 1 - 1/3 ≈
			// 0.67, after one turnUsed it is 0.33, and after two it is 0, when onClick allows use
			// again.
			_Overlay.fillAmount = 1 - (float)_TurnsPassed/(float)_TurnsCoolDown;
		}
	}

	public void onClick(IBaseEvent e){

		int index = GeneralManager.lastCompletedLevelID;
		
		if(_Entry != null){
			
			if(_Unlocked){
				
				// Clicks act only while the game is not won, the tutorial allows this entry's
				// button, and the game is in STATE_CONNECT. An open popup or a scene load also
				// blocks them.
				if(!GameScoreManager.gameWon && TutorialManager.handleButton(_Entry.Id)){

					if(GameManager.instance.game.getState() == GameConnect.GameState.STATE_CONNECT){
						Debug.Log("BOOSTERBUTTON CLIKCED");

						if(PopupManager.instance.isPopupOpen() || SceneLoader.loading)
							return;
					
						if(PlayerProfile.Instance.Inventory.getItemCount(_Entry.Id) > 0){
							
							// If the item is owned but still recharging, the click is ignored.
							if(_TurnsPassed >= _TurnsCoolDown){

								ConsumableItem item = ConsumableItem.getNewItem(_Entry);
								_Game.consuClicked(item);
							}
						} else {

							Debug.Log("I have enough money, buy");
							
							Debug.Log("*Open buy consumable...");
							
							string price = string.Empty;
							ConfirmPurchasePopupBase popup;
							
							// A positive hard-currency price takes precedence; otherwise the
							// soft-currency price and popup are used.
							if (_Entry.PriceHC > 0){
								price = _Entry.PriceHC.ToString();
								popup = PopupManager.instance.openPopup<ConfirmHCPopup>("Popups/ConfirmHCPopup");
							}else{
								price = _Entry.PriceSC.ToString();
								popup = PopupManager.instance.openPopup<ConfirmSCPopup>("Popups/ConfirmSCPopup");
							}
							
							popup.setParams(TextManager.Instance.getText(_Entry.Tid),
							                TextManager.Instance.getText(_Entry.Description, new string[]{_Entry.Power.ToString()}),
							                _Entry.IconGameBG,
							                null,
							                null,
							                null,
							                null,
							                TextManager.Instance.getText("TID_BUY_FOR"),
							                doPurchase,
							                true,
							                price,
											true
							                );
							// During the tutorial the popup can be switched to show the item as
							// free; doPurchase separately checks dontReallyBuy.
							if(TutorialManager.showFreePrice(_Entry.Id)){
								popup.setFree();
							}
						
						}
					}
				} 
			} else {
				showPopper();
			}
		}
	}
	
	protected override void doPurchase(PopupBase p){

        bool purchased = false;
		//Check for tutorial just to be sure!
		if(TutorialManager.dontReallyBuy(_Entry.Id)){
			// Tutorial purchases only close the popup: no currency is spent, nothing is added and
			// no flow starts.
			p.closePopup();
			return;
		}

		if (_Entry.PriceHC > 0)
		{
             //Check for HC

             if (BuyHandler.buyConsu((decimal)_Entry.PriceHC))
             {
                 // Each purchase adds exactly one unit.
                 PlayerProfile.Instance.Inventory.add(_Entry.Id, 1, true);

                 CRM.sendEvent("coins_purchase", "consumables", null, "consumable_"+_Entry.Id, _Entry.PriceHC.ToString());

                 AudioManager.sendSFXPurchase();
                 p.closePopup();
                 // Redraws the button with the new count and the highlight on. Because the entry
                 // is the same, the cooldown counters are kept.
                 setItemFromEntry(_Entry, true, true);

                 purchased = true;
             }
             else{
                // On failure the confirmation popup stays open and the hard-currency shop opens
                // over it.
                PopupManager.instance.openPopup<HCShopPopup>("Popups/HCShopPopup");
                 Debug.Log("Out of Cash, open popup");   
             }     
		}
		else
		{
			//Check for enough SC
			if(SoftCurrencyManager.getBalance() >= _Entry.PriceSC){
				SoftCurrencyManager.purchase(_Entry);
				PlayerProfile.Instance.Inventory.add(_Entry.Id, 1, true);

                CRM.sendEvent("soft_purchase", "consumables", null, "consumable_"+_Entry.Id, _Entry.PriceSC.ToString());
				
				AudioManager.sendSFXPurchase();
				p.closePopup();
				setItemFromEntry(_Entry, true, true);
                purchased = true;
			} else {
				PopupManager.instance.openPopup<SCShopPopup>("Popups/SCShopPopup");
				Debug.Log("Out of Cash, open popup");
			}
		}

        // Only a successful purchase starts the consumable flow, with a fresh item built from the
        // entry.
        if (purchased)
        {
            ConsumableItem item = ConsumableItem.getNewItem(_Entry);
            _Game.startConsuFlow(item);
        }
	}
}
