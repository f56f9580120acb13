// Stand-in for NGUI: UIRoot, the top of a UI hierarchy; its virtual screen height.
using UnityEngine;

public class UIRoot : MonoBehaviour {
    public enum Scaling {
        Flexible,
        Constrained,
    }

    public Scaling scalingStyle = Scaling.Flexible;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    /// <summary>The height of the UI in virtual pixels: the screen height within min/max, or manualHeight when constrained.</summary>
    public int activeHeight {
        get {
            if (scalingStyle == Scaling.Constrained) return manualHeight;
            return Mathf.Clamp(Screen.height, minimumHeight, maximumHeight);
        }
    }

    /// <summary>Virtual pixels per screen pixel.</summary>
    public float pixelSizeAdjustment {
        get {
            int height = Mathf.Max(2, Screen.height);
            if (scalingStyle == Scaling.Constrained) return (float)activeHeight / height;
            if (height < minimumHeight) return (float)minimumHeight / height;
            if (height > maximumHeight) return (float)maximumHeight / height;
            return 1f;
        }
    }
}
