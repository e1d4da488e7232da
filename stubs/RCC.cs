// Stand-in for Realistic Car Controller (RCC_*): the car keeps its torque, speed, control and
// engine state (the physics is not rebuilt; the host sets driftingNow), the camera remembers its car.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public float engineTorque = 2000f;
    public float maxspeed = 220f;
    public bool canControl = true;
    public bool engineRunning = true;
    // Set by the host: the car is sliding.
    public bool driftingNow;

    public void KillOrStartEngine()
    {
        engineRunning = !engineRunning;
    }
}

public class RCC_Camera : MonoBehaviour
{
    public enum CameraMode { TPS, WHEEL }

    public GameObject playerCar;
    public CameraMode cameraMode = CameraMode.TPS;

    public void SetPlayerCar(GameObject player)
    {
        playerCar = player;
    }

    public void ForceWheelCamera()
    {
        cameraMode = CameraMode.WHEEL;
    }
}

public class RCC_Settings
{
    public enum ControllerType { Keyboard, Mobile }

    static RCC_Settings instance;

    public ControllerType controllerType = ControllerType.Keyboard;
    public bool useAccelerometerForSteering;
    public float UIButtonSensitivity = 3f;

    static RCC_Settings()
    {
        Engine.Resetting += () => instance = null;
    }

    public static RCC_Settings Instance
    {
        get { return instance ?? (instance = new RCC_Settings()); }
    }
}

// Only added to the online cars and observed by their PhotonView.
public class RCC_PhotonNetwork : MonoBehaviour
{
}
