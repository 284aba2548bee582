/*
 * Applies a CarInfo's upgrade points to a car's physics and look. Awake caches the CarController
 * and Rigidbody, so SetUp only works after Awake has run. SetUp picks the speed unit from the
 * saved "speedUnit" preference. It then derives top speed, mass, torque and nitro from the BFKCar
 * base values plus per-point steps, and tints a copy of the bodywork material.
 */
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;

public class CarSetup : MonoBehaviour {

    private CarController controller;
    private Rigidbody body;
    public MeshRenderer bodywork;

    void Awake()
    {
        controller = GetComponent<CarController>();
        body = GetComponent<Rigidbody>();
    }

    public void SetUp(CarInfo info, int index)
    {

        // m_Topspeed
        if ( PlayerPrefs.GetInt ( "speedUnit", 0 ) == 0 )
        {
            controller.m_SpeedType = UnityStandardAssets.Vehicles.Car.SpeedType.MPH;
            // A preference of 0, or no saved value, uses MPH with the formula unchanged.
            controller.m_Topspeed  = BFKCar.baseTopSpeed + BFKCar.topSpeedIncrement * info.topSpeedPoints;
        }
        else
        {
            controller.m_SpeedType = UnityStandardAssets.Vehicles.Car.SpeedType.KPH;
            // Multiplying by 3.6 / 2.2369363 turns the MPH figure into KPH, about 1.609 times
            // larger.
            controller.m_Topspeed  = ( BFKCar.baseTopSpeed + BFKCar.topSpeedIncrement * info.topSpeedPoints ) * 3.6f / 2.2369363f;
        }

        // Car's index
        controller.carIndex = index;

        // mass
        body.mass = (BFKCar.baseMass) - (BFKCar.massDecrement * info.massPoints);

        // m_FullTorqueOverAllWheels
        controller.m_FullTorqueOverAllWheels = BFKCar.basePower + BFKCar.powerIncrement * info.powerEnginePoints;

        // With zero nitro points, hasNitro and nitroTime are left as they were.
        if (info.nitrogenePoints > 0)
        {
            controller.hasNitro = true;
            controller.nitroTime = BFKCar.baseNitroTime + (BFKCar.NitroTimeIncrement * info.nitrogenePoints);
        }    

       

        // A copy is tinted and assigned, so the colour is applied through this renderer's own
        // material.
        Material mat = Instantiate(bodywork.material);
        mat.color = new Color(info.r, info.g, info.b);
        bodywork.material = mat;
    }
}
