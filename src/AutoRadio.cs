/*
 * Plays the Musics tracks one after another in random order, parented to a given transform.
 * excludedMusic records the tracks played in the current round, so none repeats until all have
 * been heard.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class AutoRadio : MonoBehaviour 
{
    public AudioSource[] Musics;
    public List<int> excludedMusic = new List<int>();
    public IGameManager _gm;

    public void StartMusicNow(Transform t)
    {
        
        transform.SetParent(t.transform);
        transform.position = t.transform.position;
        //Is not outside of the list
        int rand = Random.Range(0, Musics.Length);
        

        Musics[rand].volume = 0f;
        // Only this first track fades in, from 0 to 1 over 3 seconds; later tracks start at
        // whatever volume their source has.
        Musics[rand].DOFade(1f, 3f);

        Musics[rand].Play();
        excludedMusic.Clear();
        excludedMusic.Add(rand);

        float MusicDuration = Musics[rand].clip.length;
        //Delayed Invoke(), so the tracks wont stop
        Invoke("NextMusic", (MusicDuration));
    }

    public void NextMusic()
    {
        // Once every index is excluded the round restarts, so the next pick may repeat the track
        // just played.
        if (excludedMusic.Count== Musics.Length)
        {
            excludedMusic.Clear();
        }
        StartCoroutine("FindNextMusic");
    }

    IEnumerator FindNextMusic()
    {
        int rand = Random.Range(0,Musics.Length);

        // Rerolls one index per frame until it finds an unexcluded one.
        while (excludedMusic.Contains(rand)){
            rand = Random.Range(0, Musics.Length);
            yield return null;
        }
        Debug.Log("new music index : " + rand);
        excludedMusic.Add(rand);

        Musics[rand].Play();
        float MusicDuration = Musics[rand].clip.length;
        Invoke("NextMusic", (MusicDuration));
    }

   
}
