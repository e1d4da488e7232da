using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

namespace Assets.Scripts
{
    /// <summary>
    /// Plays the AudioSource components on this object in random order. No clip repeats until every
    /// clip has played once.
    /// </summary>
    public class MusicPlaylist : MonoBehaviour
    {
        AudioSource[] _musics;
        readonly List<int> _excludedMusic = new List<int>();
        void Start()
        {
            StartMusicNow();
        }

        public void StartMusicNow()
        {
            _musics = GetComponents<AudioSource>();
            if (_musics != null && _musics.Length > 0)
            {
                // Lancement de la première musique tirée au sort
                int rand = Random.Range(0, _musics.Length);
                // Only the first track starts silent and fades up over 3 seconds. Later tracks
                // play at whatever volume they already have.
                _musics[rand].volume = 0f;
                _musics[rand].DOFade(1f, 3f);
                _musics[rand].Play();
                // Exclusion de la musique en cours de lecture
                _excludedMusic.Clear();
                _excludedMusic.Add(rand);
                // Appel de la méthode NextMusic() au bout d'un temps égal à la durée du clip
                float musicDuration = _musics[rand].clip.length;
                Invoke("NextMusic", musicDuration);
            }
        }

	
        public void NextMusic()
        {
            // on efface ts les n° des musiques deja jouées si la taille de la liste exclu tous les tracks
            if (_excludedMusic.Count == _musics.Length)
            {
                _excludedMusic.Clear();
            }

            StartCoroutine("FindNextMusic");
        }


        IEnumerator FindNextMusic()
        {
            // Rejection sampling with one retry per frame. With 5 tracks and 4 excluded, it
            // expects about 5 draws.
            int rand = Random.Range(0, _musics.Length);
            while (_excludedMusic.Contains(rand))
            {
                rand = Random.Range(0, _musics.Length);
                yield return null;
            }

            // Ajout de la musique courante à la liste des musiques exclues
            _excludedMusic.Add(rand);
            // Lancement de la musique suivante
            _musics[rand].Play();
            // Appel de la méthode NextMusic() au bout d'un temps égal à la durée du clip
            float musicDuration = _musics[rand].clip.length;
            Invoke("NextMusic", musicDuration);
        }
    }
}
