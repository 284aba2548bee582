/*
 * Steers an AI car around obstacles in its lane. After the green-light event fires, Update casts a
 * ray each frame from the detector along the target's axis and direction, reaching current speed
 * plus 10 units. A hit stops these checks and starts FindNewWay, which probes a randomly chosen
 * side lane, or the other side if that one is blocked. It retries once per frame until it finds a
 * clear lane within bounds, passes that lane to target, then waits one second before re-enabling
 * the forward check. globalHit carries the first hit's distance into the coroutine's probe range.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.Vehicles.Car;
using Midelio;

public class CarAICollisionDetector : MonoBehaviour
{
    /// <summary>
    /// Supplies the travel axis and a direction sign that scales every ray direction, and receives
    /// the chosen lane through UpdateValue.
    /// </summary>
    public CarTarget target;
    private CarController controller;
    /// <summary>
    /// Gates the forward check: false until the green light and while FindNewWay runs, so one hit
    /// starts only one coroutine.
    /// </summary>
    private bool canSteer;
    public GameObject detector;
    /// <summary>
    /// Kept as a field so FindNewWay can size its side probes from the distance of the hit that
    /// triggered it.
    /// </summary>
    private RaycastHit globalHit;

    void OnEnable()
    {
        // Reset on every enable so a re-enabled car waits for the next green light before
        // steering.
        canSteer = false;
        controller = GetComponent<CarController>();
        CarEvents.OnGreenLight += this.Go;
    }

    void OnDisable()
    {
        CarEvents.OnGreenLight -= this.Go;
    }

    private void Go()
    {
        if (gameObject.activeSelf) canSteer = true;
    }

    void Update()
    {
        if (canSteer)
        {
            Ray ray;
            // On the Z axis the ray points along world forward, otherwise along world right; a
            // direction of -1 reverses it.
            if (target.axis == CarTarget.Axis.Z)
            {
                ray = new Ray(detector.transform.position, Vector3.forward * target.direction);
            }
            else
            {
                ray = new Ray(detector.transform.position, Vector3.right * target.direction);
            }

            // The range grows with speed: at CurrentSpeed 30 the ray reaches 40 units.
            if (Physics.Raycast(ray, out globalHit, controller.CurrentSpeed + 10))
            {
                canSteer = false;
                StartCoroutine(FindNewWay());
            }

        }
    }



    IEnumerator FindNewWay()
    {
        bool find = false;

        while (!find)
        {
            // Integer Random.Range excludes the upper bound, so this yields 0 or 1, mapped to -1
            // or 1 for the side.
            int right = Random.Range(0, 2);
            if (right == 0)
                right = -1;

            Ray ray;
            if (target.axis == CarTarget.Axis.Z)
            {
                // The origin is shifted 4.5 units sideways and 8 units back against the direction.
                // The X-axis branch shifts 5 units back instead.
                ray = new Ray(new Vector3(detector.transform.position.x + 4.5f * right, detector.transform.position.y, detector.transform.position.z - 8 * target.direction), Vector3.forward * target.direction);
            }
            else
            {
                ray = new Ray(new Vector3(detector.transform.position.x - 5 * target.direction, detector.transform.position.y, detector.transform.position.z + 4.5f * right), Vector3.right * target.direction);
            }


            RaycastHit hit;
            // Side probes reach the first hit's distance plus 10, so they cover the obstacle
            // ahead.
            if (Physics.Raycast(ray, out hit, globalHit.distance + 10))
            {
                // The chosen side is blocked, so the same probe is rebuilt on the opposite side.
                if (target.axis == CarTarget.Axis.Z)
                    ray = new Ray(new Vector3(detector.transform.position.x + 4.5f * -right, detector.transform.position.y, detector.transform.position.z - 8 * target.direction), Vector3.forward * target.direction);
                else
                    ray = new Ray(new Vector3(detector.transform.position.x - 5 * target.direction, detector.transform.position.y, detector.transform.position.z + 4.5f * -right), Vector3.right * target.direction);

                if (!Physics.Raycast(ray, out hit, globalHit.distance + 10))
                {
                    // The lane is the probe origin's coordinate across the direction of travel.
                    float lane = target.axis == CarTarget.Axis.Z ? ray.origin.x : ray.origin.z;
                    // For the fallback side, bounds run from xPositionFirst across rivals.Length
                    // lanes of 4.5 units each.
                    if (InBounds(lane, GameController.Instance.xPositionFirst, GameController.Instance.xPositionFirst + GameController.Instance.dto.rivals.Length * 4.5f))
                    {
                        target.UpdateValue(lane);
                        find = true;
                    }
                }
            }
            else
            {
                float lane = target.axis == CarTarget.Axis.Z ? ray.origin.x : ray.origin.z;
                // When the first side is clear, bounds use XMinLane and otherLanes instead of the
                // rival lanes.
                if (InBounds(lane, GameController.Instance.XMinLane, GameController.Instance.XMinLane + GameController.Instance.otherLanes * 4.5f))
                {
                    target.UpdateValue(lane);
                    find = true;
                }
            }
            // Each failed attempt waits until the end of the frame, so retries spread across
            // frames.
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(1);
        canSteer = true;
    }

    private bool InBounds(float x, float min, float max)
    {
        // Allows one unit of slack on each side. With min 0 and max 9, -0.5 and 9.8 pass, but 10
        // fails because 10 - 9 is not below 1.
        if ((x - min) > -1 && (x - max) < 1)
            return true;
        else
            return false;
    }
}
