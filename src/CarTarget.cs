using UnityEngine;

/// <summary>
/// The point a car steers for: on the car's lane, a few units ahead of it along axis and direction.
/// Moving it to another lane is how a car changes lane.
/// </summary>
public class CarTarget : MonoBehaviour
{
	public enum Axis { X, Z }

	public GameObject car;
	public Axis axis;
	public int direction = 1;

	private float lane;

	const float Ahead = 5f;

	void Start()
	{
		lane = axis == Axis.Z ? car.transform.position.x : car.transform.position.z;
	}

	void Update()
	{
		Place();
	}

	/// <summary>
	/// Moves the target to another lane: x for axis Z, z for axis X.
	/// </summary>
	public void UpdateValue(float value)
	{
		lane = value;
		Place();
	}

	void Place()
	{
		Vector3 p = car.transform.position;
		if (axis == Axis.Z)
			transform.position = new Vector3(lane, p.y, p.z + Ahead * direction);
		else
			transform.position = new Vector3(p.x + Ahead * direction, p.y, lane);
	}
}
