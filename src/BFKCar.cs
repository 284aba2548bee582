/// <summary>
/// Static tuning numbers for the car upgrade model: mass, power, top speed, nitro time and gear
/// error each pair a base value with a per-step change, and the upgrades pair a base cost with a
/// per-point cost. Because every field is static, the values are shared whatever singleton instance
/// exists.
/// </summary>
public class BFKCar : Midelio.Singleton<BFKCar>
{
	public static float baseMass = 1010;
	public static float massDecrement = 5;

	public static float basePower = 2200;
	public static float powerIncrement = 10;

	public static float baseTopSpeed = 95;
	public static float topSpeedIncrement = 2.5f;

	public static float baseNitroTime = 2;
	public static float NitroTimeIncrement = 0.1f;

	public static int baseMassCost = 200;
	public static int massPointCost = 25;

	public static int basePowerCost = 200;
	public static int powerPointCost = 20;

	public static int baseTopSpeedCost = 300;
	public static int topSpeedPointCost = 30;

	public static int baseNitroCost = 250;
	public static int nitroPointCost;

	public static float baseGearError = 0.11f;
	public static float gearErrorDecrement = 0.01f;

	public static int minNitroGear = 2;

	public static int cars = 24;
}
