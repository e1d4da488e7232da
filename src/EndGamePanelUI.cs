/*
 * Runs the end-of-race panel. EndGameSequence(score) serves classic mode, EndGameSequence(score,
 * win) adds the multiplayer win or lose label, and EndTimeLapsGameSequence fills in lap times.
 * Each of them writes the score text, moves the plus button, and after 2 s reveals the panel by
 * name through Invoke. ShowNow serves the first two, and TimeLapsUISequence plays a chained tween
 * sequence. Start builds LapTimesTxt from the Text on each LapTimesCg entry, so both lists share
 * one order.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class EndGamePanelUI : MonoBehaviour {

	public Text TotalScore;
	public Text TotalScoreTimeLapsModeTxt;

	public GlobalsSingleton Gs;

	CanvasGroup thisCG;

	[Header ("Only need to set this in multiplayer scene")]
	public CanvasGroup WinCg;
	public CanvasGroup LoseCg;

	[Header ("This is for Classic Mode")]
	public CanvasGroup PanelClassicMode;

	[Header ("This is for Time Laps Mode")]
	public AudioSource WooshSound;
	public AudioSource TextSwipeSound;
	public AudioSource WooshStrongSound;
	public AudioSource CashUpdateSound;

	public CanvasGroup PanelTimeLapsMode;
	public CanvasGroup PanelTimeLapsBG;
	public CanvasGroup NewRecordLabelCg;
	public CanvasGroup BonusRecordValCg;
	public CanvasGroup TotalScoreLabelCg;
	public CanvasGroup TotalScoreValCg;
	public CanvasGroup PanelButtonsCg;
	public CanvasGroup LapWordCg;
	public List<CanvasGroup> LapTimesCg = new List<CanvasGroup>();
	[SerializeField]List<Text> LapTimesTxt = new List<Text>();

	public CanvasGroup RatePanelCg;

	public bool newRecord;

	// Use this for initialization
	void Start () {
		thisCG = GetComponent<CanvasGroup> ();

		newRecord = false;

		// LapTimesTxt is replaced by a list built from LapTimesCg. The lapTimes passed later must
		// not have more entries than LapTimesCg.
		LapTimesTxt.Clear ();
		for (int i = 0; i < LapTimesCg.Count; i++) {
			
			LapTimesTxt.Add (LapTimesCg[i].GetComponent<Text>());
		}

	}

	public void EndGameSequence(int score)
	{
		
		Tools3WG.ShowMeThatFuckingCanvas (PanelClassicMode, false);
		Invoke ("ShowNow", 2f);
		TotalScore.text = score + " $";

		PlusButtonManager.Instance.SetPlusBtnDownCenter (true);

	
	}

    /// <summary>
    /// WinCg and LoseCg are changed only in multiplayer mode, and exactly one of them becomes
    /// visible.
    /// </summary>
    public void EndGameSequence(int score,bool win)
    {

        Invoke("ShowNow", 2f);
        TotalScore.text = score + " $";
        if(GlobalsSingleton.Instance.mygamemode == GlobalsSingleton.GameMode.multiplayer)
        {
            WinCg.alpha = (win) ? 1 : 0;
            LoseCg.alpha = (!win) ? 1 : 0;
        }
        PlusButtonManager.Instance.SetPlusBtnDownCenter (true);


    }

	public void EndTimeLapsGameSequence(int score,bool newRec,List<float> lapTimes)
	{

		for (int i = 0; i < lapTimes.Count; i++) {
			// Rows are numbered from 1: the first lap gives "1. " followed by its time as
			// formatted by Tools3WG.
			LapTimesTxt [i].text = (i + 1).ToString() + ". " + Tools3WG.FormatSecondToMs(lapTimes[i]);
		}

		newRecord = newRec;
	
		// Invoke finds the method by its name string, so renaming TimeLapsUISequence breaks this
		// call without a compile error.
		Invoke ("TimeLapsUISequence", 2f);
		TotalScore.text = score + " $";

		PlusButtonManager.Instance.SetPlusBtnDownCenter (true);

	}

	void TimeLapsUISequence()
	{
		AdsManager.Instance.ShowBannerNow ();
		//playing with sounds

		WooshStrongSound.Play();
		// The nested OnComplete callbacks enforce the order: panel, time-laps panel, background,
		// lap rows, totals, and finally the buttons. The buttons cannot be clicked until the whole
		// sequence ends.
		thisCG.DOFade (1, 1f).OnComplete (()=>{
			thisCG.interactable = true;
			thisCG.blocksRaycasts = true;

			PanelTimeLapsMode.DOFade (1, 1f).OnComplete (()=>{
				PanelTimeLapsMode.interactable = true;
				PanelTimeLapsMode.blocksRaycasts = true;

				WooshSound.Play ();

				LapWordCg.DOFade (1, 1.5f);

				PanelTimeLapsBG.DOFade (1, 1f).OnComplete (()=>{
					int lenghtOfLapTimes = LapTimesCg.Count;
					for (int i = 0; i < lenghtOfLapTimes; i++) {
						// Rows start 0.5 s apart and fade over 0.5 s; with 3 laps they start at 0,
						// 0.5 and 1.0 s and the last ends at 1.5 s.
						LapTimesCg [i].DOFade (1, 0.5f).SetDelay(i * 0.5f).OnStart (()=>{
							TextSwipeSound.Play ();
						});
					}

					if(newRecord) 
					{

						// The delay is the lap count times 1 s; with 3 laps the label appears 3 s
						// after the background fade, after all rows have finished.
						NewRecordLabelCg.DOFade (1, 0.5f).SetDelay(lenghtOfLapTimes * 0.5f * 2).OnStart (()=>{
							TextSwipeSound.Play ();
						}).OnComplete(()=>{
							TextSwipeSound.Play ();

							BonusRecordValCg.DOFade (1, 0.5f).OnComplete (()=>{
								TextSwipeSound.Play ();
								TotalScoreLabelCg.DOFade (1, 0.5f).OnComplete (()=>{
									TextSwipeSound.Play ();

									TotalScoreValCg.DOFade (1, 0.5f).OnComplete (()=>{
										CashUpdateSound.Play ();
										TotalScoreTimeLapsModeTxt.DOText ("8000",1f, true, ScrambleMode.Numerals).OnComplete (()=>{
											CashUpdateSound.Stop ();;
											WooshSound.Play ();
											PanelButtonsCg.DOFade (1, 1f).OnComplete (()=>{
												PanelButtonsCg.interactable = true;
												PanelButtonsCg.blocksRaycasts = true;
												WooshStrongSound.Play ();
												// The ad check runs only after the buttons become
												// interactable, in both branches.
												AdsManager.Instance.CheckShowingAd();
											});
								
										});
							
									});
						
								});
					
							});

						});
					} else {

						TextSwipeSound.Play ();
						TotalScoreLabelCg.DOFade (1, 0.5f).SetDelay(lenghtOfLapTimes * 0.5f * 2).OnComplete (()=>{
							TextSwipeSound.Play ();
							TotalScoreValCg.DOFade (1, 0.5f).OnComplete (()=>{
								WooshSound.Play ();
								PanelButtonsCg.DOFade (1, 1f).OnComplete (()=>{
									PanelButtonsCg.interactable = true;
									PanelButtonsCg.blocksRaycasts = true;
									WooshStrongSound.Play ();
									AdsManager.Instance.CheckShowingAd();
								});
							});
						});
					}		

		}); // end panel tl bg on complete
			}); // end panel tl on complete
		});
	}

	/// <summary>
	/// Shared by classic and multiplayer: it shows the banner, checks for an ad and shows this
	/// canvas.
	/// </summary>
	void ShowNow()
	{
		AdsManager.Instance.ShowBannerNow ();
		AdsManager.Instance.CheckShowingAd();
		Tools3WG.ShowMeThatFuckingCanvas (GetComponent<CanvasGroup> (), true);

	}

	public void HideNow()
	{
		AdsManager.Instance.BannerHide ();
		Tools3WG.HideMeThatFuckingCanvas (GetComponent<CanvasGroup> (), true);
	}

	/// <summary>
	/// Scrambles the numerals into the new value over 1 s; only the text changes.
	/// </summary>
	public void DisplayDoubleScore(int newScore)
	{
		TotalScore.DOText( newScore + " $",1, true, ScrambleMode.Numerals);
	}

	public void ShowRatePanel()
	{
		Tools3WG.ShowMeThatFuckingCanvas (RatePanelCg, true);
	}



}
