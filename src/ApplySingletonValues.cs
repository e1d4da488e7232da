/*
 * Sets the car controller's torque and top speed from the selected truck's base stats plus its
 * upgrade levels, all read from the global singleton.
 */
using UnityEngine;

public class ApplySingletonValues : MonoBehaviour 
{
    private RCC_CarControllerV3 carscript;

    void Start () 
    {
        carscript = GetComponent<RCC_CarControllerV3>();
	    // In multiplayer only the locally owned car is changed; other players' copies are left
	    // untouched.
	    if (GlobalsSingleton.Instance.mygamemode == GlobalsSingleton.GameMode.multiplayer)
	    {
	        PhotonView myview = GetComponent<PhotonView>();

	        if (myview.isMine)
	        {
	            ApplyParams();
	        }
	    }
	    else
	    {
            ApplyParams();
	    }
	    
    }

    void ApplyParams()
    {
        carscript.engineTorque = GlobalsSingleton.Instance.CarsTorque[GlobalsSingleton.Instance.SelectedTruck];
        // Each acceleration level adds 125 torque and each speed level 3 max speed, so level 2 of
        // each gives +250 torque and +6 speed.
        carscript.engineTorque += GlobalsSingleton.Instance.CarAccelUpgradeLevel[GlobalsSingleton.Instance.SelectedTruck] * 125;
        // Max speed is reset to its base value before the upgrade is added, just as torque is.
        carscript.maxspeed= GlobalsSingleton.Instance.CarsMaxSpeed[GlobalsSingleton.Instance.SelectedTruck];
        carscript.maxspeed += GlobalsSingleton.Instance.CarSpeedUpgradeLevel[GlobalsSingleton.Instance.SelectedTruck] * 3;
    }
}
