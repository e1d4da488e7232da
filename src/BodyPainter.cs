/*
 * Paints this renderer's material with the globally selected colour on start; in multiplayer it
 * does so only when the parent PhotonView is owned locally.
 */
using UnityEngine;

public class BodyPainter : MonoBehaviour
{
    void Start()
    {
        if (GlobalsSingleton.Instance.mygamemode == GlobalsSingleton.GameMode.multiplayer)
        {
            PhotonView myview = GetComponentInParent<PhotonView>();

            // With no PhotonView among the parents, nothing is painted.
            if (myview && myview.isMine)
            {
                PaintItNow(GlobalsSingleton.Instance.Colors[GlobalsSingleton.Instance.SelectedColor]);
            }
        }
        else
        {
            PaintItNow(GlobalsSingleton.Instance.Colors[GlobalsSingleton.Instance.SelectedColor]);
        }
    }

	public void PaintItNow(Color col)
    {
        Renderer rend = GetComponent<Renderer>();
        rend.material.SetColor("_Color", col);
    }
}
