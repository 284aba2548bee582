/*
 * Serializable record of one car: upgrade points per stat, the cap for each, the bodywork colour
 * as separate r, g, b floats, ownership and its index. Both index constructors start mass, power
 * and top speed at 1 and nitro at 0, unowned.
 */
using UnityEngine;

[System.Serializable]
public class CarInfo
{
    //Stats
    public int massPoints;
    public int powerEnginePoints;
    public int topSpeedPoints;
    public int nitrogenePoints;

    //Max stats
    public int maxMassPoints;
    public int maxPowerEnginePoints;
    public int maxTopSpeedPoints;
    public int maxNitrogenePoints;

    public float r;
    public float g;
    public float b;
    public bool owned;

    public int index;
    public float gearErrorPoints;
    public int nitroError;

    public CarInfo(int i, Color c)
    {
        massPoints = 1;
        powerEnginePoints = 1;
        topSpeedPoints = 1;
        nitrogenePoints = 0;
        owned = false;
        this.index = i;

        this.r = c.r;
        this.g = c.g;
        this.b = c.b;
    }

    /// <summary>
    /// r, g and b stay at 0 here, so the colour is black unless it is set later.
    /// </summary>
    public CarInfo(int i)
    {
        massPoints = 1;
        powerEnginePoints = 1;
        topSpeedPoints = 1;
        nitrogenePoints = 0;
        owned = false;
        this.index = i;
    }

    /// <summary>
    /// Leaves every field at its type default, including zero points.
    /// </summary>
    public CarInfo() { }
}
