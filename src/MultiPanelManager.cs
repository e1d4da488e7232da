/*
 * Fills the multiplayer panel at Start with localized labels, win and loss counts, and the
 * nickname from GlobalsSingleton. It also toggles region selection. Going back disconnects Photon
 * and, one second later, returns the level-selection screen to its first canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiPanelManager : MonoBehaviour {

    public GameObject RegionSelectionPanel;
    public Network network;
    public LevelSelectionManager lsm;
    public Text WinLabel, WinVal, LoseLabel, LoseVal, NickName, SelectRegionTxt, NbPlayersLabel, PingLabel;

	// Use this for initialization
	void Start () {
        LoseLabel.text = SA.GoogleDoc.Localization.GetLocalizedString("nbloselabel") + ": ";
        WinLabel.text = SA.GoogleDoc.Localization.GetLocalizedString("nbwinlabel") + ": "; ;
        LoseVal.text = GlobalsSingleton.Instance.loseNbMulti.ToString();
        WinVal.text = GlobalsSingleton.Instance.winNbMulti.ToString();
        NickName.text = GlobalsSingleton.Instance.nickName;
        SelectRegionTxt.text = SA.GoogleDoc.Localization.GetLocalizedString("selectserver");
        NbPlayersLabel.text = SA.GoogleDoc.Localization.GetLocalizedString("nbplayerslabel") + ": ";
        PingLabel.text = SA.GoogleDoc.Localization.GetLocalizedString("pinglabel") + ": ";
    }
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// On shows the region panel and sets RegionEnabled. Off hides the panel, clears the flag and
    /// calls network.Back.
    /// </summary>
    public void UpdateRegionMode(bool on) {
        if (on) {
            Debug.Log("on");
            RegionSelectionPanel.SetActive(true);
            GlobalsSingleton.Instance.RegionEnabled = true;
        }
        else {
            RegionSelectionPanel.SetActive(false);
            GlobalsSingleton.Instance.RegionEnabled = false;
            network.Back();
        }
    }

    /// <summary>
    /// The follow-up runs one second after the disconnect and is invoked by its name string, so
    /// renaming DisableThisGameObject breaks it.
    /// </summary>
    public void Back() {
        PhotonNetwork.Disconnect();
        Invoke("DisableThisGameObject", 1f);
    }

    /// <summary>
    /// Only calls lsm.Back, which hides every canvas in AllCanvas and shows FirstCanvasToSee.
    /// </summary>
    public void DisableThisGameObject() {
        lsm.Back();
    }

}
