/*
 * Static helpers for UI and gameplay: distance-band searches over GameObjects, path length, time
 * formatting, and CanvasGroup show, hide and fade routines built on DOTween. The scale animation
 * in ShowMeCanvasFromGameObject is gated by two static flags shared by every call, so a scale in
 * progress on one canvas blocks another. Child and component lookups return null for a null
 * GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public static class Tools3WG {

	public static bool isScalingCanvasFromGameObjectUp;
    public static bool isScalingCanvasFromGameObjectDown = false;

    /// <summary>
    /// Picks uniformly among objects whose distance lies strictly between range.x and range.y, and
    /// returns null if none do; with range (5, 20), objects at exactly 5 or 20 are excluded.
    /// </summary>
    public static GameObject FindRandomRange(GameObject me, List<GameObject> listeObjects, Vector2 range){
		List<GameObject> tempList = new List<GameObject>();

		foreach (GameObject go in listeObjects) {
			if(Vector3.Distance(me.transform.position, go.transform.position)>range.x && Vector3.Distance(me.transform.position, go.transform.position)<range.y){
				tempList.Add(go);
			}
		}
		if(tempList.Count==0)
			return null;
		return tempList[UnityEngine.Random.Range (0, tempList.Count)];
	}

	public static GameObject FindRandomRange(GameObject me, GameObject[] listeObjects, Vector2 range){
		// The array overloads copy into a new list and delegate to the list version.
		return FindRandomRange(me, new List<GameObject>(listeObjects), range);
	}

	public static GameObject FindNearestRange(GameObject me, List<GameObject> listeObjects, Vector2 range){
		GameObject nearestGoInRange = null;
		// Starting at range.y keeps the upper bound exclusive; each closer hit lowers it, and on
		// equal distances the earlier object wins.
		float minDistance = range.y;
		foreach(GameObject go in listeObjects){
			if(Vector3.Distance(me.transform.position, go.transform.position)>range.x && Vector3.Distance(me.transform.position, go.transform.position)<minDistance){
				minDistance=Vector3.Distance(me.transform.position, go.transform.position);
				nearestGoInRange = go;
			}
		}
		return nearestGoInRange;
	}

	public static GameObject FindNearestRange(GameObject me, GameObject[] listeObjects, Vector2 range){
		return FindNearestRange(me, new List<GameObject>(listeObjects), range);
	}

	public static GameObject FindFarestRange(GameObject me, List<GameObject> listeObjects, Vector2 range){
		GameObject farestGoInRange = null;
		// Mirrors FindNearestRange: starting at range.x keeps the lower bound exclusive, and the
		// first of equally far objects wins.
		float maxDistance = range.x;
		foreach(GameObject go in listeObjects){
			if(Vector3.Distance(me.transform.position, go.transform.position)>maxDistance && Vector3.Distance(me.transform.position, go.transform.position)<range.y){
				maxDistance=Vector3.Distance(me.transform.position, go.transform.position);
				farestGoInRange = go;
			}
		}
		return farestGoInRange;
	}

	public static GameObject FindFarestRange(GameObject me, GameObject[] listeObjects, Vector2 range){
		return FindFarestRange(me, new List<GameObject>(listeObjects), range);
	}

	public static List<Transform> GetListOfChildren(Transform pathgo){
		List<Transform> listOfChildren = new List<Transform>();
		// Enumerating a Transform yields only its direct children, in hierarchy order.
		foreach(Transform child in pathgo){
			listOfChildren.Add(child);
		}
		return listOfChildren;
	}

	public static float PathPointDistance(List<Transform> LT){
		float distance=0;
		// Sums consecutive segment lengths, so points at x = 0, 3 and 7 give 3 + 4 = 7; fewer than
		// two points give 0.
		for (int i=0;i<LT.Count-1;i++)
		{
			distance += Vector3.Distance(LT[i].transform.position,LT[i+1].transform.position);
		}
		return distance;
	}

	public static float PercentToDisplay(float MaxValue, float CurrentValue)
	{
		// Reduces to CurrentValue / MaxValue, so 25 of 200 gives 0.125; a MaxValue of 0 yields
		// infinity or NaN rather than an exception.
		return (CurrentValue * 100) / MaxValue / 100;
	}

	public static void ShowMeThatFuckingCanvas(CanvasGroup Cg, bool ShouldFade)
	{
        // Both branches set alpha to 1 straight away, so the canvas appears at once whatever
        // ShouldFade is.
        if (ShouldFade)
		{
			Cg.alpha = 1f;
		}
		else
		{
			Cg.alpha = 1f;
		}
		
		Cg.interactable = true;
		Cg.blocksRaycasts = true;
	}

	public static void HideMeThatFuckingCanvas(CanvasGroup Cg, bool ShouldFade)
	{
        // As in the show helper, alpha drops to 0 at once in either branch.
        if (ShouldFade)
		{
			Cg.alpha = 0f;
		}
		else
		{
			Cg.alpha = 0f;
		}
	    Cg.interactable = false;
	    Cg.blocksRaycasts = false;
	}

    public static void ShowMeCanvasFromGameObject(GameObject go, bool ShouldFade, bool ShouldScale)
    {
        CanvasGroup cg = go.GetComponent<CanvasGroup>();

        // Only the x scale is read, then reused on all three axes.
        float originalScale = cg.transform.localScale.x;
        RectTransform myrect = cg.GetComponent<RectTransform>();
	    if(ShouldScale){
            // Shrinks to half scale over 0.1 s only if neither scale tween is running; each flag
            // is cleared in its tween's OnComplete.
            if (!isScalingCanvasFromGameObjectDown && !isScalingCanvasFromGameObjectUp)
            {
                isScalingCanvasFromGameObjectDown = true;
                myrect.DOScale(new Vector3(originalScale/2, originalScale/2, originalScale/2),
                    0.1f)
                    .OnComplete(() =>
                        {
                            isScalingCanvasFromGameObjectDown = false;
                        }
                    );
            }
            // Grows back to the original scale over 0.75 s unless an earlier grow is still
            // running.
            if (!isScalingCanvasFromGameObjectUp)
            {
                isScalingCanvasFromGameObjectUp = true;
                myrect.DOScale(new Vector3(originalScale, originalScale, originalScale), 0.75f)
                    .OnComplete(() =>
                    {
                        isScalingCanvasFromGameObjectUp = false;
                    }

                    );
            }
        }
		
		if (ShouldFade)
		{
            cg.DOFade(1f, 0.55f).SetDelay(0.05f);
		}else{
            cg.alpha = 1f;
		}
        cg.interactable = true;
        cg.blocksRaycasts = true;
    }

    //mm:ss  time
    public static string FormatSeconds(float elapsed)
    {
        // Works in hundredths: 125.5 s gives 12550, then 12550 / 6000 = 2 minutes and 12550 % 6000
        // / 100 = 5 seconds, printed "02:05"; minutes past 99 print more digits.
        int hundredths = (int) (elapsed*100);
        int seconds = hundredths/6000;

        int tenths = hundredths%6000/100;

        return string.Format("{00:00}:{01:00}", seconds, tenths);

    }
    //mm:ss:sss  time
    public static string FormatSecondToMs(float elapsed)
    {
        if (elapsed <= 0f)
        {
            return "00:00:000";
        }
        // 75.25 s gives "01:15:250"; whole hours are dropped because only the Minutes component is
        // shown.
        var span = System.TimeSpan.FromSeconds(elapsed);
        return string.Format("{0:D2}:{1:D2}:{2:D3}",  span.Minutes,  span.Seconds, span.Milliseconds);

    }

    public static void HideMeCanvasFromGameObject(GameObject go, bool ShouldFade)
    {
        CanvasGroup cg = go.GetComponent<CanvasGroup>();
	    if (ShouldFade)
	    {
	        cg.DOFade(0f, 0.55f);
	    }
	    else
	    {
	        cg.alpha = 0f;
	    }
        // Input is switched off at once, even while the fade-out runs.
        cg.interactable = false;
        cg.blocksRaycasts = false;
    }

    public static void ShowThenHideCanvasGroup(CanvasGroup cg, float showTime, float showDelay=0)
    {
        if (cg != null)
        {
            // Fades in over 0.55 s after showDelay, holds for showTime, then fades out over 0.55
            // s: showDelay 1 and showTime 2 reach full opacity at 1.55 s and are hidden by 4.1 s.
            cg
                .DOFade(1f, 0.55f).SetDelay(showDelay)
                .OnComplete(() =>
                    {
                        cg
                            .DOFade(0f, 0.55f)
                            .SetDelay(showTime)
                            ;
                    }
                );
        }
    }

    /// <summary>
    /// appearDuration takes effect only when three floats are passed; with two, C# picks the
    /// overload above, which needs no default, and reads the second float as showDelay.
    /// </summary>
    public static void ShowThenHideCanvasGroup(CanvasGroup cg, float showTime, float appearDuration, float showDelay = 0)
    {
        if (cg != null)
        {
            cg
                .DOFade(1f, appearDuration).SetDelay(showDelay)
                .OnComplete(() =>
                {
                    cg
                        .DOFade(0f, 0.55f)
                        .SetDelay(showTime)
                        ;
                }
                );
        }
    }

    public static CanvasGroup GetCanvasFromGameObject(GameObject go)
    {
        if (go == null) {
			return null;
		} else {
			return go.GetComponent <CanvasGroup> ();
		}
    }

    public static CanvasGroup GetCanvasFromGameObject(string goName)
    {
        // GameObject.Find searches only active objects, so an inactive canvas gives null.
        GameObject go= GameObject.Find(goName);
        if (go == null)
        {
            return null;
        }
        else
        {
            return go.GetComponent<CanvasGroup>();
        }
    }

    public static GameObject FindChildFromGameObject(GameObject go, string childName)
    {
        if (go == null)
        {
            return null;
        }
        else
        {
            if (go.transform.FindChild(childName) == null)
            {
                return null;
            }
            return go.transform.FindChild(childName).gameObject;
        }
        
    }
    public static Button GetButtonFromChildGameObject(GameObject go, string childName)
    {
        if (go == null)
        {
            return null;
        }
        else
        {
            // childName must name an existing child, since the lookup result is used without a
            // null check.
            return go.transform.FindChild(childName).GetComponent<Button>();
        }
    }

    public static Text GetTextFromChildGameObject(GameObject go, string childName)
    {
        if (go == null)
        {
            return null;
        }
        else
        {
            return go.transform.FindChild(childName).GetComponent<Text>();
        }
    }
    public static Image GetImageFromChildGameObject(GameObject go, string childName)
    {
        if (go == null)
        {
            return null;
        }
        else
        {
            return go.transform.FindChild(childName).GetComponent<Image>();
        }
    }

    //action is a method let's say GoResume that is does not returns anything and takes one object in parameter
    public static void AssignButtonAction(Button bt, UnityAction<object> action, object args = null)
    {
	    if (bt == null) {
		    return;
	    }
	    
		    // Replaces every earlier listener, so the button runs only this action, passing the
		    // args captured here, null included.
		    bt.onClick.RemoveAllListeners();
		    bt.onClick.AddListener(
		        () =>
		        {
		            if (args == null)
		            {
		                action(args);
		            }
		            else
		            {
		                action(args);
		            }
		        }
		        );
    }

    public static void SetCanvasGroupRaycastable(CanvasGroup cg, bool interacts)
    {
        cg.blocksRaycasts = interacts;
    }

    public static void SetCanvasGroupInteraction(CanvasGroup cg, bool interacts)
    {
        cg.interactable = interacts;
    }
}
