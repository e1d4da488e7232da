/*
 * Sets up a networked car when it starts. The locally owned car takes the camera, gets a player
 * name and broadcasts its colour and performance stats. Remote copies are frozen and cannot
 * collide for three seconds. The broadcast goes through buffered RPCs that SetCarPaint applies on
 * each remote copy, so players who join later still receive it.
 */
using System.Linq;
using UnityEngine;

public class InitPhotonPlayer : Photon.MonoBehaviour
{

    RCC_Camera rcc_cam;

    [SerializeField] private PhotonView pv;
    [SerializeField] private BodyPainter bp0;

    private void Start()
    {
        // pv must be set here because SendCarPaint below calls its RPC; the Inspector values are
        // replaced by what is found on this object.
        pv = this.GetComponent<PhotonView>();
        rcc_cam = FindObjectOfType<RCC_Camera>();
        bp0 = this.GetComponentInChildren<BodyPainter>();

        if (pv.isMine)
        {
            PhotonNetwork.player.SetNickName(GlobalsSingleton.Instance.nickName);
            rcc_cam.SetPlayerCar(this.gameObject);
            this.name = "Player_" + photonView.ownerId;
            PhotonNetwork.playerName = this.name;

            int colorIndex = GlobalsSingleton.Instance.SelectedColor;

            // Stats are read for the selected truck, and each upgrade level adds 5. For example,
            // torque 300 with acceleration level 2 is sent as 300 and 10, which the receiver sums
            // to 310.
            float engineTorque = GlobalsSingleton.Instance.CarsTorque[GlobalsSingleton.Instance.SelectedTruck];

            float accelUpgrade = GlobalsSingleton.Instance.CarAccelUpgradeLevel[GlobalsSingleton.Instance.SelectedTruck] * 5;

            float maxSpeed = GlobalsSingleton.Instance.CarsMaxSpeed[GlobalsSingleton.Instance.SelectedTruck];

            float maxSpeedUpgrade = GlobalsSingleton.Instance.CarSpeedUpgradeLevel[GlobalsSingleton.Instance.SelectedTruck] * 5;

            SendCarPaint(colorIndex, this.name, engineTorque, accelUpgrade, maxSpeed, maxSpeedUpgrade);

            Debug.Log("pv is mine");
        } else
        {

            Debug.Log("pv is not mine");

            // With the body kinematic and every collider off, a remote car neither falls nor
            // collides until EnableColliders restores both after 3 seconds.
            Rigidbody rig = this.GetComponent<Rigidbody>();

            rig.useGravity = false;
            rig.isKinematic = true;
            this.GetComponent<DriftIndicator>().enabled = false;

            Collider[] co = this.GetComponentsInChildren<Collider>();

            for (int i = 0; i < co.Length; i++)
            {
                co[i].enabled = false;
            }

            this.Invoke("EnableColliders", 3f);

        }
    }

    public void EnableColliders()
    {
        Rigidbody rig = this.GetComponent<Rigidbody>();

        Collider[] co = this.GetComponentsInChildren<Collider>();

        for (int i = 0; i < co.Length; i++)
        {
            co[i].enabled = true;
        }

        rig.useGravity = true;
        rig.isKinematic = false;
    }

    public void SendCarPaint(int carColor, string sender, float engineTorque, float accelUpgrade, float maxSpeed, float maxSpeedUpgrade)
    {
        // OthersBuffered runs SetCarPaint only on other clients, and the server keeps the call for
        // clients that join later.
        pv.RPC("SetCarPaint", PhotonTargets.OthersBuffered , carColor, sender, engineTorque, accelUpgrade, maxSpeed, maxSpeedUpgrade);
    }

    public void SendGameObjectName(string pName, string networkName)
    {
        pv.RPC("SetGameObjectName", PhotonTargets.OthersBuffered, pName, networkName);
    }

    [PunRPC]
    public void SetCarPaint(int colorIndex, string sender, float engineTorque, float accelUpgrade, float maxSpeed, float maxSpeedUpgrade)
    {
        Debug.Log("Sender = " + sender + " for " + this.name + " now known as " + sender);
        this.name = sender;

        BodyPainter bSender = this.GetComponentInChildren<BodyPainter>();
        RCC_CarControllerV3 carController = this.GetComponent<RCC_CarControllerV3>();
        if (carController)
        {

            carController.engineTorque = engineTorque;
            carController.engineTorque += accelUpgrade;


            carController.maxspeed = maxSpeed;
            carController.maxspeed += maxSpeedUpgrade;


        }
        if (bSender)
        {
            if (colorIndex < 0 || colorIndex >= GlobalsSingleton.Instance.Colors.Count())
            {
                Debug.Log("color index out of range: " + colorIndex);
                return;
            }
            Debug.Log("ok good");
            bSender.PaintItNow(GlobalsSingleton.Instance.Colors[colorIndex]);
        }
        else
        {
            print("no bp");
        }
    }

    [PunRPC]
    public void SetGameObjectName(string playerName, string networkName)
    {
        this.name = playerName;
    }


}
