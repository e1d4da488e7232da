/*
 * Drives the garage car picker. It cycles a displayed index through AllCars, shows only that car,
 * and toggles the lock picture, price and buy button from the global unlock flags. Buying spends
 * PlayerCash and saves; too little cash opens a message box that can lead to the bank. SelectedCar
 * is the car on display, while SelectedTruck is the chosen one.
 */
using UnityEngine;
using SA.GoogleDoc;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using Unitycoding.UIWidgets;
using SA.Analytics.Google;

public class CarChooser : MonoBehaviour {

    public RCC_CarControllerV3[] AllCars;
	public int SelectedCar;
    public int MaxCars=7;
    public WhiteFlash Wf;
    public Image LockedCarPic;
    public Text LockedCarText;
    public GameObject BuyCarBt;
    public Text CarPrice;
    private MessageBox messageBox;
    public string title;
    public string message;
    public Sprite icon;


    void Awake()
    {
        // Starts on the truck already chosen, so the first preview matches it.
        SelectedCar = GlobalsSingleton.Instance.SelectedTruck;
	 Wf=FindObjectOfType<WhiteFlash>();  
    }

  public void ShowNoEnoughMoney(){
      
		string title = Localization.GetLocalizedString("nocashshort");
		string message = Localization.GetLocalizedString("gomoneyshop");
		Sprite icon = null;
		
		messageBox = UIUtility.Find <MessageBox> ("MessageBox");
	    string [] buttons = {
            "NO",
		    "OK"
            };
		
        // The button labels are what OnMessageBoxResult receives, so "OK" must match the text
        // compared there.
        messageBox.Show (title, message, icon, OnMessageBoxResult,buttons);
		
	}
	
	private void OnMessageBoxResult(string result){
		
		// Any answer other than OK, NO included, is logged as cancelled.
		if(result=="OK"){
//			yes - open bank
			Manager.Client.SendEventHit("Bank", "Showed", string.Empty, -1, false);
			FindObjectOfType<HomeManager>().ShowBank();
		}
		
		else{
			Manager.Client.SendEventHit("Bank", "Canceled", string.Empty, -1, false);
		}
			
	}

    public void SeeCarsNow()
    {
        HideAllCars();
        ShowOneCar(SelectedCar);
    }

    public void ShowOneCar(int i)
    {
		// i must be a valid index into AllCars, UnlockedTruck and TruckCost; other cars are not
		// hidden here, so callers run HideAllCars first.
		Wf.DoWitheFlashNow();
        AllCars[i].gameObject.SetActive(true);

        AllCars[i].GetComponent<RCC_CarControllerV3>().enabled = true;
        if (GlobalsSingleton.Instance.UnlockedTruck[i])
        {
        //Cars functionnality unlocked, nothing to show
            LockedCarText.gameObject.SetActive(false);
            LockedCarPic.gameObject.SetActive(false);
            BuyCarBt.gameObject.SetActive(false);
            CarPrice.gameObject.SetActive(false);
        }
        else{
        //Cars Functionnality is locked, show message and button to unlock
            LockedCarText.gameObject.SetActive(true);
            LockedCarPic.gameObject.SetActive(true);
            BuyCarBt.gameObject.SetActive(true);
            CarPrice.gameObject.SetActive(true);
            CarPrice.text = GlobalsSingleton.Instance.TruckCost[i] + " $";
        }

    }

    public void TryToBuyCar()
    {
        // Equal cash is enough: a cost of 500 with 500 cash buys the car and leaves 0.
        if (GlobalsSingleton.Instance.TruckCost[SelectedCar] <= GlobalsSingleton.Instance.PlayerCash)
        {
            GlobalsSingleton.Instance.UnlockedTruck[SelectedCar] = true;
            GlobalsSingleton.Instance.PlayerCash -= GlobalsSingleton.Instance.TruckCost[SelectedCar];
            GlobalsSingleton.Instance.SaveProgress();
            GlobalsSingleton.Instance.SelectedTruck = SelectedCar;
            
            ShowOneCar(SelectedCar);
            FindObjectOfType<HomeManager>().DisplayPlayerCash(1.5f);

            // Moves UI selection to the next button once the buy button has been hidden.
            GameObject.Find("BtNext").GetComponent<Button>().Select();
        }
        else
        {
        ShowNoEnoughMoney();
        }
    }

    public void HideAllCars()
    {
        foreach (RCC_CarControllerV3 rc in AllCars)
        {
            // canControl is cleared before each car is deactivated; ShowOneCar later re-enables
            // the controller component but not canControl.
            rc.canControl = false;
            rc.gameObject.SetActive(false);
        }
    }

    public void ShowLockOrNot()
    {
    }

    public void ShowNextCar()
    {
        SelectedCar++;
        // MaxCars is the highest index, not a count: with 7, stepping past index 7 wraps to 0, so
        // eight cars are cycled.
        if (SelectedCar > MaxCars)
        {
            SelectedCar = 0;
        }
        HideAllCars();
        ShowOneCar(SelectedCar);

        // A locked car can be previewed, but SelectedTruck falls back to truck 0 until it is
        // bought.
        if (GlobalsSingleton.Instance.UnlockedTruck[SelectedCar])
        {
            GlobalsSingleton.Instance.SelectedTruck = SelectedCar;
        }
        else
        {
            GlobalsSingleton.Instance.SelectedTruck = 0;
        }


        // Calls PreviewJante again with the saved SelectedJante after the car changes.
        FindObjectOfType <JanteSwitcher>().PreviewJante(GlobalsSingleton.Instance.SelectedJante);
    }

    public void ShowPrevCar()
    {
        SelectedCar--;
        if (SelectedCar < 0)
        {
            // Stepping back from 0 wraps to MaxCars, mirroring ShowNextCar.
            SelectedCar = MaxCars;
        }
        HideAllCars();
        ShowOneCar(SelectedCar);
        if (GlobalsSingleton.Instance.UnlockedTruck[SelectedCar])
        {
            GlobalsSingleton.Instance.SelectedTruck = SelectedCar;
        }
        else
        {
            GlobalsSingleton.Instance.SelectedTruck = 0;
        }


        FindObjectOfType<JanteSwitcher>().PreviewJante(GlobalsSingleton.Instance.SelectedJante);
    }
  
}
