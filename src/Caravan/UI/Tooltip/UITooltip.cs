using elbeRo;
using UnityEngine;

namespace Caravan.UI.Tooltip
{
  /// <summary>
  /// Base of the tooltip singletons. A tooltip fades its widget in next to the pointer and hides it again.
  /// Subclasses fill in their content between Show() and Reposition().
  /// </summary>
  public abstract class UITooltip<T> : MonoBehaviourSingleton<T> where T : UITooltip<T>
  {
    [SerializeField, VerifyNotNull]
    private UIWidget widget;

    [SerializeField]
    private float appearTime = 0.15f;

    [SerializeField]
    private float appearDelay = 0.25f;

    [SerializeField]
    private Vector2 pointerOffset = new Vector2(16f, -16f);

    private GoTween appearTween;

    #region Unity lifecycle

    protected override void OnAwake()
    {
      base.OnAwake();
      this.widget.alpha = 0f;
    }

    #endregion

    /// <summary>
    /// Fades the tooltip in with the default appear time and delay.
    /// </summary>
    public void Show()
    {
      Show(null, null);
    }

    /// <summary>
    /// Fades the tooltip in; a null appear time or delay takes the tooltip's own setting.
    /// </summary>
    public void Show(float? appearTime, float? appearDelay)
    {
      KillAppearTween();

      var config = new GoTweenConfig()
        .floatProp("alpha", 1f)
        .setDelay(appearDelay ?? this.appearDelay)
        .setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);

      this.appearTween = Go.to(this.widget, appearTime ?? this.appearTime, config);
    }

    /// <summary>
    /// Hides the tooltip at once.
    /// </summary>
    public void Hide()
    {
      KillAppearTween();
      this.widget.alpha = 0f;
    }

    /// <summary>
    /// Moves the tooltip next to the pointer and keeps it inside the screen.
    /// </summary>
    public void Reposition()
    {
      Camera uiCamera = NGUITools.FindCameraForLayer(cachedGameObject.layer);
      if (!uiCamera)
      {
        return;
      }

      Vector3 screenPosition = UICamera.lastEventPosition + this.pointerOffset;
      screenPosition.z = uiCamera.WorldToScreenPoint(cachedTransform.position).z;
      cachedTransform.position = uiCamera.ScreenToWorldPoint(screenPosition);

      Vector3[] corners = this.widget.worldCorners;
      Vector3 screenMin = uiCamera.WorldToScreenPoint(corners[0]);
      Vector3 screenMax = uiCamera.WorldToScreenPoint(corners[2]);

      Vector3 shift = Vector3.zero;
      if (screenMax.x > Screen.width)
      {
        shift.x = Screen.width - screenMax.x;
      }
      if (screenMin.x + shift.x < 0f)
      {
        shift.x = -screenMin.x;
      }
      if (screenMin.y < 0f)
      {
        shift.y = -screenMin.y;
      }
      if (screenMax.y + shift.y > Screen.height)
      {
        shift.y = Screen.height - screenMax.y;
      }

      if (shift != Vector3.zero)
      {
        cachedTransform.position = uiCamera.ScreenToWorldPoint(screenPosition + shift);
      }
    }

    private void KillAppearTween()
    {
      if (this.appearTween != null)
      {
        this.appearTween.destroy();
        this.appearTween = null;
      }
    }
  }
}
