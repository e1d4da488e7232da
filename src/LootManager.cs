/*
 * Runs a ticket-paid gift game. The values in PossibleRewards are shuffled into Rewards, one per
 * gift slot. After the player pays one ticket, they open up to three gifts, each adding its hidden
 * amount to PlayerCash. isStarted, discoveringItem and nbChoices gate the picks. Timed Invokes
 * play the cash sound, refresh HomeManager's display, and after the third pick reset the board
 * with a new shuffle. HomeManager is optional, and calls to it are skipped when none is found.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class LootManager : MonoBehaviour {
    public Transform cam;
    public AudioClip CashSound, LootSound;
    HomeManager hm;
    public List<int> Rewards = new List<int>();
    public List<Image> GiftImages = new List<Image>();
    public List<Text> GiftTexts = new List<Text>();
    public CanvasGroup LootPanelContentCg;
    public bool isStarted, discoveringItem;
    public Text DeltaCoinsText;

   /// <summary>
   /// Each entry is one gift, and repeated values give gifts of equal amount. ReInitList enables
   /// GiftImages by the same index, so there must be at least as many gift images as entries.
   /// </summary>
   public List<int> PossibleRewards = new List<int>(){
       0,0,500,500,500,1500,1500,1500,15000
   };
    /// <summary>
    /// A working copy that the shuffle empties while it fills Rewards.
    /// </summary>
    public List<int> PossibleRewardsSave = new List<int>();


    public int nbChoices;
    int maxChoices = 3;

    public GameObject StartLootBt, CloseLootBt;
	// Use this for initialization
	void Start () {
        hm = FindObjectOfType<HomeManager>();
        Reset();
	}

    /// <summary>
    /// Copies every reward back into the working list and re-enables each gift image, which
    /// re-opens gifts picked in the last round.
    /// </summary>
    void ReInitList() {
        PossibleRewardsSave.Clear();
        for (int i = 0; i < PossibleRewards.Count; i++) {
            PossibleRewardsSave.Add(PossibleRewards[i]);
            GiftImages[i].enabled = true;
        }

    }

    public void Reset() {
        isStarted = false;
        nbChoices = 0;
        ReInitList();
        FillRewardList();
        discoveringItem = false;
        LootPanelContentCg.interactable = false;
        StartLootBt.SetActive(true);
        CloseLootBt.SetActive(true);
    }

    public void FillRewardList() {
        Rewards.Clear();
        StartCoroutine("FillRewardListCoRoutine");
    }

    /// <summary>
    /// Draws a random remaining index and removes it until the copy is empty, which yields a random
    /// order of all rewards. For example, [0,500,1500] might draw index 1 (500), then index 0 from
    /// [0,1500] (0), then 1500. The whole loop runs before the first yield, so Rewards is complete
    /// when StartCoroutine returns.
    /// </summary>
    IEnumerator FillRewardListCoRoutine() {
        while (PossibleRewardsSave.Count > 0) {
            int rand = Random.Range(0, PossibleRewardsSave.Count);
            Rewards.Add(PossibleRewardsSave[rand]);
            PossibleRewardsSave.RemoveAt(rand);
        }
        yield return null;
    }

    /// <summary>
    /// Ignored while a round is running. With a ticket, it spends one, makes the gifts clickable
    /// and hides the start and close buttons until the round ends. With no ticket, it opens the
    /// bank instead.
    /// </summary>
    public void PayToLoot() {
        if (isStarted) {
            return;
        }
        if (GlobalsSingleton.Instance.TicketsAvailable > 0) {
            GlobalsSingleton.Instance.TicketsAvailable--;
            if (hm) {
                hm.DisplayPlayerTickets();
            }
            isStarted = true;            
            LootPanelContentCg.interactable = true;
            StartLootBt.SetActive(false);
            CloseLootBt.SetActive(false);
            Debug.Log("ok choose 3 gifts");
        }
        else {
            if (hm) {
                hm.ShowBank();
            }
        }
    }

    /// <summary>
    /// Cash is added at once, but the on-screen total refreshes one second later in UpdateMoney,
    /// and only for a non-zero gift. For example, a 1500 gift shows "+1500$" and plays the cash
    /// sound after one second.
    /// </summary>
    public void ChooseLootCase(int id) {
        if(!isStarted) {
            return;
        }
        // Blocks another pick until HideDeltaCoins runs two seconds later, and a gift already
        // opened, whose image is hidden until the board resets.
        if (discoveringItem || !GiftImages[id].enabled) {
            return;
        }
        discoveringItem = true;
        nbChoices++;
        GiftTexts[id].text = Rewards[id].ToString();
        DeltaCoinsText.text = string.Format("+{0}$", Rewards[id]);
        DeltaCoinsText.gameObject.SetActive(true);
        GlobalsSingleton.Instance.PlayerCash += Rewards[id];
        GiftImages[id].enabled = false;
        AudioSource.PlayClipAtPoint(LootSound, cam.position);
        if (Rewards[id] != 0) {
            Invoke("UpdateMoney", 1f);
        }
        Invoke("HideDeltaCoins", 2f);
    }

    /// <summary>
    /// Passes the cash sound's length to HomeManager.DisplayPlayerCash.
    /// </summary>
    void UpdateMoney() {
        AudioSource.PlayClipAtPoint(CashSound, cam.position);

        if (hm) {
            hm.DisplayPlayerCash(CashSound.length);
        }
    }

    /// <summary>
    /// After the third pick, Reset reshuffles the rewards and restores the buttons. discoveringItem
    /// is cleared last, which allows the next pick.
    /// </summary>
    void HideDeltaCoins() {
        if (nbChoices >= maxChoices) {
            isStarted = false;
            Reset();
            Debug.Log("ok done");
        }
        DeltaCoinsText.gameObject.SetActive(false);
        discoveringItem = false;
    }

   
}
