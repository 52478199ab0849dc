using UnityEngine;

/// <summary>
/// The crosshair: dragged over the touch area, kicked up by recoil on each shot, and the reload
/// indicator beside it.
/// </summary>
public class Aim : BaseMonoBehaviour
{
    /// <summary>
    /// Crosshair sprite, a widget under the UI root; it is moved to ScreenPoint.
    /// </summary>
    public UIWidget crosshair;
    /// <summary>
    /// ButtonListener on the touch area (a collider over the screen) whose drags move the crosshair.
    /// </summary>
    public ButtonListener touchArea;
    /// <summary>
    /// Reload indicator; its sliderValue fills from 0 to 1 over a reload.
    /// </summary>
    public UISlider reloadIndicator;

    private Vector2 point;
    /// <summary>
    /// Recoil in percent of the screen height, above the crosshair's point.
    /// </summary>
    private float recoil;
    private float sensitivity, accuracy, maxRecoil, recoilIncrease, recoilReduction, reloadSpeed;

    /// <summary>
    /// The point in screen pixels that a shot's ray goes through: the crosshair plus the recoil.
    /// </summary>
    public Vector3 ScreenPoint
    {
        get
        {
            return Clamp(point + new Vector2(0, recoil * accuracy * Screen.height / 100f));
        }
    }

    public void Init()
    {
        sensitivity = ConfigController.FindFloat("Sensitivity*");
        accuracy = ConfigController.FindFloat("Accuracy*");
        maxRecoil = ConfigController.FindFloat("Max Recoil*");
        recoilIncrease = ConfigController.FindFloat("Recoil increase speed*");
        recoilReduction = ConfigController.FindFloat("Recoil reduction speed*");
        reloadSpeed = ConfigController.FindFloat("Reload speed*");

        touchArea.SetCallBack(null, Move);
        Reset();
    }

    public void Reset()
    {
        point = new Vector2(Screen.width / 2f, Screen.height / 2f);
        recoil = 0;
        ResetReload();
        ShowReload(false);
        PlaceCrosshair();
    }

    public void Shoot()
    {
        recoil = Mathf.Min(recoil + recoilIncrease, maxRecoil);
    }

    public void ShowReload(bool show)
    {
        reloadIndicator.gameObject.SetActive(show);
    }

    public void ResetReload()
    {
        reloadIndicator.sliderValue = 0;
    }

    void Move(Vector2 delta)
    {
        point = Clamp(point + delta * sensitivity * UserData.Sensitive);
        PlaceCrosshair();
    }

    Vector2 Clamp(Vector2 p)
    {
        return new Vector2(Mathf.Clamp(p.x, 0, Screen.width), Mathf.Clamp(p.y, 0, Screen.height));
    }

    void PlaceCrosshair()
    {
        Transform t = crosshair.transform;
        t.position = UICamera.currentCamera.ScreenToWorldPoint(ScreenPoint);
        t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, 0);
    }

    protected override void Update()
    {
        base.Update();
        if (!GameController.Play)
            return;

        recoil = Mathf.Max(0, recoil - recoilReduction * Time.deltaTime);
        if (reloadIndicator.gameObject.activeSelf)
            reloadIndicator.sliderValue = Mathf.Min(1, reloadIndicator.sliderValue + Time.deltaTime / reloadSpeed);
        PlaceCrosshair();
    }
}
