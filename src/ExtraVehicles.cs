/*
 * Fills the road with extra cars from a pool once a level finishes loading, and switches them to
 * extra-car AI when the game starts. Both handlers are subscribed in Start and removed in
 * OnDestroy, and StartExtras walks the list that LoadExtraVehicles builds, so loading must happen
 * first.
 */
using UnityEngine;
using Midelio;
using System.Collections.Generic;

public class ExtraVehicles : MonoBehaviour {

	public int lanes;
	public float minZ=200;

	public float maxZ;
	public float minX;
	public int minZBetweenCars=50;
	public int maxZBetweenCars=100;

	public ObjectPool pool;
	public int minExtraIndex;
	public int maxExtraIndex;
	public GameObject targetPrefab;
	List<GameObject> extras;
	// Use this for initialization
	void Start () {
		GeneralEventSystem.OnLevelFinishedLoadingWithConfigEvent+=LoadExtraVehicles;
		CarEvents.OnGameStart+=StartExtras;
	}
	void OnDestroy(){
		GeneralEventSystem.OnLevelFinishedLoadingWithConfigEvent-=LoadExtraVehicles;
		CarEvents.OnGameStart-=StartExtras;
	}
	void LoadExtraVehicles(ISceneDTO obj){
		float z=minZ;
		extras= new List<GameObject>();
		// Cars go from minZ up to maxZ with a random gap after each; with minZ 200 and a gap of
		// 50, the next car sits at 250.
		while (z<= maxZ) {
			int extra=NGUITools.RandomRange(minExtraIndex, maxExtraIndex);
			GameObject extraCar=pool.GetObjectForType(pool.ObjectPrefabs[extra].name,false,string.Empty);
			int intlane=NGUITools.RandomRange(0, lanes-1);
			// Lanes are 4.5 units apart starting at minX, so lane 2 is at minX plus 9.
			extraCar.transform.position= new Vector3(minX+4.5f*intlane, extraCar.transform.position.y, z);
			// Each car gets its own new target object, linked both ways.
			GameObject target=Instantiate(targetPrefab);
			extraCar.GetComponent<UnityStandardAssets.Vehicles.Car.CarController>().target=target;

			target.GetComponent<CarTarget>().car=extraCar;

			extras.Add(extraCar);

			float dZ=NGUITools.RandomRange(minZBetweenCars, maxZBetweenCars);
			z+=dZ;
		}
	}

	void StartExtras(){
		foreach (var item in extras) {
			item.GetComponent<BigbootCarAI>().Extra(); 

		}
	}
}
