/*
 * Drives one car's shop entry: buying it, upgrading four stats and choosing its colour. On enable,
 * info is bound to the player's stored CarInfo at index, the bought or locked view is shown, and
 * all four stat rows are refreshed. Each Improve method prices the next point as a BFKCar base
 * cost, plus a per-point cost times current points, plus one thousandth of the purchase cost. If
 * affordable, it raises the point and refreshes every row. Update spins the model and copies the
 * picker colour into info each frame for owned cars. The stats array is ordered power, top speed,
 * mass, nitro.
 */
using UnityEngine;
using Midelio;

public class CarUI : MonoBehaviour
{
    [SerializeField]
    public CarInfo info;
    [SerializeField]
    public UIColorPicker picker;
    public Material mat;

    [System.Serializable]
    public class Stat
    {
        public GameObject button;
        public UIProgressBar editablePoints;
        public UIProgressBar fixedPoints;
        public UILabel improveCost;
    }

    /// <summary>
    /// Needs at least four entries: 0 power, 1 top speed, 2 mass, 3 nitro.
    /// </summary>
    public Stat[] stats;

    public GameObject UI;
    public GameObject unLocked;
    public GameObject bought;

    [SerializeField]
    public int index;

    /// <summary>
    /// Purchase price, which also feeds every upgrade price through integer division: 25500 adds
    /// 25.
    /// </summary>
    public int cost;

    public UILabel buyCost;

    void OnEnable()
    {
        info = Midelio.Singleton<PlayerController>.Instance.info.cars[index];

        if (info.owned)
        {
            bought.SetActive(true);
            unLocked.SetActive(false);

            // The picker starts from the stored r, g, b, which Update copies back every frame.
            picker.value = new Color(info.r, info.g, info.b);
            picker.gameObject.SetActive(true);
        }
        else
        {
            buyCost.text = cost.ToString();

            bought.SetActive(false);
            unLocked.SetActive(true);
        }

        UpdateUI();

    }

    void OnDisable()
    {
        if (picker != null)
            picker.gameObject.SetActive(false);
    }

    private void SetColor()
    {
        // The material is optional, but info's colour is updated either way.
        if (mat != null)
        {
            mat.color = picker.value;
        }
        info.r = picker.value.r;
        info.g = picker.value.g;
        info.b = picker.value.b;
    }

    void Update()
    {
        // Turns the model 15 degrees per second around Y.
        transform.Rotate(new Vector3(0, 15, 0) * Time.deltaTime);

        // The colour is copied only for owned cars, while the UI is shown and the picker is
        // enabled.
        if (UI.activeInHierarchy && info.owned && picker.enabled)
            SetColor();
    }
    public void Buy()
    {
        // Buying is allowed when money exactly equals the cost.
        if (cost <= Midelio.Singleton<Inventory>.Instance.money)
        {
            info.owned = true;
            Midelio.Singleton<PlayerController>.Instance.info.AddCar(index);
            unLocked.SetActive(false);
            bought.SetActive(true);

            // The picker starts from the material's current colour, which Update then writes into
            // info.
            picker.value = mat.color;
            picker.gameObject.SetActive(true);

            Midelio.Singleton<Inventory>.Instance.UpdateMoney(cost);
        }
    }

    public void UpdateUI()
    {
        UpdatePower();
        UpdateTopSpeed();
        UpdateAerodynamics();
        UpdateNitro();
    }

    public void ImprovePower()
    {
        // The local cost shadows the field; this.cost is the purchase price. With hypothetical
        // base 100, per-point 50, 2 points and a price of 25500, the upgrade costs 100 + 100 + 25
        // = 225.
        int cost = BFKCar.basePowerCost + (BFKCar.powerPointCost * info.powerEnginePoints) + (this.cost / 1000);
        if ( Midelio.Singleton<Inventory>.Instance.money >= cost )
        {
            info.powerEnginePoints++;
            Midelio.Singleton<Inventory>.Instance.UpdateMoney(cost);
            UpdateUI();
        }
    }

    private void UpdatePower()
    {
        stats[0].improveCost.text = (BFKCar.basePowerCost + (BFKCar.powerPointCost * info.powerEnginePoints) + (cost / 1000)).ToString();
        // Points are divided by 10, so 10 points fill the bar.
        stats[0].editablePoints.value = info.powerEnginePoints / 10f;
        stats[0].fixedPoints.value = info.maxPowerEnginePoints / 10f;

        // The button is dimmed and its collider disabled when the cap is reached or the next price
        // exceeds money. The price uses the same formula as ImprovePower, so the display matches
        // the check.
        if (info.powerEnginePoints == info.maxPowerEnginePoints || ((BFKCar.basePowerCost + (BFKCar.powerPointCost * info.powerEnginePoints) + (cost / 1000)) > Midelio.Singleton<Inventory>.Instance.money))
        {
            stats[0].button.GetComponent<UI2DSprite>().alpha = 0.5f;
            stats[0].button.GetComponent<Collider>().enabled = false;
        }
        else
        {
            stats[0].button.GetComponent<UI2DSprite>().alpha = 1f;
            stats[0].button.GetComponent<Collider>().enabled = true;
        }
    }

    public void ImproveTopSpeed()
    {
        // Priced like ImprovePower but with the top-speed constants.
        int cost = BFKCar.baseTopSpeedCost + (BFKCar.topSpeedPointCost * info.topSpeedPoints) + (this.cost / 1000);
        if (Midelio.Singleton<Inventory>.Instance.money >= cost)
        {
            info.topSpeedPoints++;
            Midelio.Singleton<Inventory>.Instance.UpdateMoney(cost);
            UpdateUI();
        }
    }

    private void UpdateTopSpeed()
    {
        stats[1].improveCost.text = (BFKCar.baseTopSpeedCost + (BFKCar.topSpeedPointCost * info.topSpeedPoints) + (cost / 1000)).ToString();
        stats[1].editablePoints.value = info.topSpeedPoints / 10f;
        stats[1].fixedPoints.value = info.maxTopSpeedPoints / 10f;

        if (info.topSpeedPoints == info.maxTopSpeedPoints || ((BFKCar.baseTopSpeedCost + (BFKCar.topSpeedPointCost * info.topSpeedPoints) + (cost / 1000)) > Midelio.Singleton<Inventory>.Instance.money))
        {
            stats[1].button.GetComponent<UI2DSprite>().alpha = 0.5f;
            stats[1].button.GetComponent<Collider>().enabled = false;
        }
        else
        {
            stats[1].button.GetComponent<UI2DSprite>().alpha = 1f;
            stats[1].button.GetComponent<Collider>().enabled = true;
        }
    }

    public void ImproveAerodynamics()
    {
        // Raises massPoints, which CarSetup multiplies by massDecrement and subtracts from the
        // base mass.
        int cost = BFKCar.baseMassCost + (BFKCar.massPointCost * info.massPoints) + (this.cost / 1000);
        if (Midelio.Singleton<Inventory>.Instance.money >= cost)
        {
            info.massPoints++;
            Midelio.Singleton<Inventory>.Instance.UpdateMoney(cost);
            UpdateUI();
        }
    }
    private void UpdateAerodynamics()
    {
        stats[2].improveCost.text = (BFKCar.baseMassCost + (BFKCar.massPointCost * info.massPoints) + (cost / 1000)).ToString();
        stats[2].editablePoints.value = info.massPoints / 10f;
        stats[2].fixedPoints.value = info.maxMassPoints / 10f;

        // Same dimming rule as the power row, applied to mass points and their cap.
        if (info.massPoints == info.maxMassPoints || ((BFKCar.baseMassCost + (BFKCar.massPointCost * info.massPoints) + (cost / 1000)) > Midelio.Singleton<Inventory>.Instance.money))
        {
            stats[2].button.GetComponent<UI2DSprite>().alpha = 0.5f;
            stats[2].button.GetComponent<Collider>().enabled = false;
        }
        else
        {
            stats[2].button.GetComponent<UI2DSprite>().alpha = 1f;
            stats[2].button.GetComponent<Collider>().enabled = true;
        }
    }

    public void ImproveNitro()
    {
        int cost = BFKCar.baseNitroCost + (BFKCar.nitroPointCost * info.nitrogenePoints) + (this.cost / 1000);
        if (Midelio.Singleton<Inventory>.Instance.money >= cost)
        {
            // The first nitro point turns nitro on, since CarSetup enables it for any count above
            // zero.
            info.nitrogenePoints++;
            Midelio.Singleton<Inventory>.Instance.UpdateMoney(cost);
            UpdateUI();
        }
    }

    private void UpdateNitro()
    {
        stats[3].improveCost.text = (BFKCar.baseNitroCost + (BFKCar.nitroPointCost * info.nitrogenePoints) + (cost / 1000)).ToString();
        stats[3].editablePoints.value = info.nitrogenePoints / 10f;
        stats[3].fixedPoints.value = info.maxNitrogenePoints / 10f;

        // Same dimming rule, applied to nitro points and their cap.
        if (info.nitrogenePoints == info.maxNitrogenePoints || ((BFKCar.baseNitroCost + (BFKCar.nitroPointCost * info.nitrogenePoints) + (cost / 1000)) > Midelio.Singleton<Inventory>.Instance.money))
        {
            stats[3].button.GetComponent<UI2DSprite>().alpha = 0.5f;
            stats[3].button.GetComponent<Collider>().enabled = false;
        }
        else
        {
            stats[3].button.GetComponent<UI2DSprite>().alpha = 1f;
            stats[3].button.GetComponent<Collider>().enabled = true;
        }
    }
}
