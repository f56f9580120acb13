using UnityEngine;

/// <summary>
/// The list holds full device model strings with the vendor prefix included, one entry per tablet
/// variant.
/// </summary>
[AddComponentMenu("ELBERO/General/Fix Kindle Fire Orientation")]
public class FixKindleFireOrientation : MonoBehaviour
{
	// Kindle Fire models list
	static string[] kindleModels =
	{
		"Amazon KFTT",      // Kindle Fire HD 7"
		"Amazon KFJWI",     // Kindle Fire HD 8.9" WiFi
		"Amazon KFJWA",     // Kindle Fire HD 8.9" 4G
		"Amazon KFAPWA",    // Kindle Fire HD 7" 4G
		"Amazon KFAPWI",    // Kindle Fire HD 7" WiFi
		"Amazon KFTHWA",    // Kindle Fire HDX 7" 4G
		"Amazon KFTHWI",    // Kindle Fire HDX 7" WiFi
		"Amazon KFSOWI"     // Kindle Fire HDX 8.9" WiFi
	};

}
