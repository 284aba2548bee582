using System;

[Serializable]
public class GarageInfo
{
	public CarInfo[] cars;

	public int currentCar;

	public GarageInfo()
	{
		// Holds one entry for each car, and an index must be less than BFKCar.cars.
		cars = new CarInfo[BFKCar.cars];

		//no car selected in the beggining
		currentCar = -1;
	}

	/// <summary>
	/// Marks the car as owned and makes it the selected car.
	/// </summary>
	public void AddCar(int index)
	{
		cars[index].owned = true;
		//when you add a car it directly select it
		currentCar = index;
	}
}
