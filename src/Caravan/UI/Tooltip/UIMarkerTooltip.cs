/*
 * Builds and shows the tooltip for a map marker. Show records the marker in the static
 * CurrentMarker and fills the tooltip, or clears that marker and hides the tooltip when given
 * null. UpdateData writes the marker's name, reputation, type, supply and demand. For any marker
 * other than the route's start marker, it also works out the total travel time and water use along
 * the world map path from the start marker.
 */
using Caravan.Encounter;
using Caravan.GameTime;
using Caravan.Graphics;
using Caravan.ItemSystem.Extensions;
using Caravan.Route;
using UnityEngine;

namespace Caravan.UI.Tooltip
{
  [AddComponentMenu("Caravan/UI/Marker Tooltip")]
  public class UIMarkerTooltip : UITooltip<UIMarkerTooltip>
  {
    [SerializeField]
    private UILabel nameLabel;

    [SerializeField]
    private UILabel reputationLabel;

    [SerializeField]
    private UILabel travelDurationLabel;

    [SerializeField]
    private UILabel waterConsumptionLabel;

    [SerializeField]
    private UILabel markerTypeLabel;

    [SerializeField]
    private UILabel demandLabel;

    [SerializeField]
    private UILabel supplyLabel;

    [SerializeField]
    private GameObject travelContainer;

    /// <summary>
    /// Holds the marker currently shown in the tooltip and is null while it is hidden. Show sets it
    /// before anything else.
    /// </summary>
    public static MarkerRecord CurrentMarker { get; private set; }
    
    public static void Show(MarkerRecord markerRecord)
    {
      if (markerRecord != null)
      {
        CurrentMarker = markerRecord;
        UIMarkerTooltip.Instance.Show();
        UIMarkerTooltip.Instance.UpdateData(markerRecord);
        UIMarkerTooltip.Instance.Reposition();
      }
      else
      {
        CurrentMarker = null;
        // Unlike the show path, hiding checks first that the instance still exists, so a null call
        // still works when the tooltip object is missing or destroyed.
        if (UIMarkerTooltip.Instance)
          UIMarkerTooltip.Instance.Hide();
      }
    }

    private void UpdateData(MarkerRecord markerRecord)
    {
      this.nameLabel.text = Localizer.Get(markerRecord.MarkerSettings.Name);
      this.reputationLabel.text = markerRecord.CollectedReputation.ToString();
      this.markerTypeLabel.text = MarkerSettings.GetLocalizedMarkerType(markerRecord.MarkerType);
      this.supplyLabel.text = Localizer.Get(TradingGood.GetTradingGoodTypeLocaId(markerRecord.GetSupplyTradingGood()));
      this.demandLabel.text = Localizer.Get(TradingGood.GetTradingGoodTypeLocaId(markerRecord.GetDemandTradingGood()));
      // The start marker of the current route is the reference point for travel estimates.
      MarkerSettings currentMarkerSettings = RouteManager.Instance.StartMarker.MarkerRecord.MarkerSettings;

      // When the hovered marker is the start marker itself, the travel block is hidden.
      if (currentMarkerSettings != markerRecord.MarkerSettings)
      {
        NGUITools.SetActive(this.travelContainer, true);

        var pathMarkers = GameSettings.WorldMap.GetPath(currentMarkerSettings, markerRecord.MarkerSettings);

        // An empty path shows "???" for both values. A path with one marker has no legs, so it
        // shows zero time and zero water.
        if (pathMarkers.Count > 0)
        {
          CaravanTime travelTime = (CaravanTime) 0f;
          float waterConsumption = 0;
          // A path of n markers has n - 1 legs, each pair of neighbouring markers. A leg with no
          // route found adds nothing to the totals.
          for (int i = 0, count = pathMarkers.Count - 1; i < count; i++)
          {
            var marker1 = pathMarkers[i];
            var marker2 = pathMarkers[i + 1];
            RouteSettings route;
            bool reversed;
            if (GameSettings.WorldMap.TryGetRoute(marker1, marker2, out route, out reversed))
            {
              CaravanRecord caravan = LocalPlayer.Instance.Record.CaravanRecord;
              travelTime += route.CalculateEstimatedTravelDuration(caravan.GetAverageSpeed(caravan.CaravanSpeed));
              waterConsumption += route.CalculateEstimatedWaterConsumption(caravan);
            }
          }

          this.travelDurationLabel.text = travelTime.GetLocalized();
          // Water use is summed as a float and floored only for display: legs of 3.7 and 2.6 show
          // as 6.
          this.waterConsumptionLabel.text = Mathf.FloorToInt(waterConsumption).ToString();
        }
        else
        {
          this.travelDurationLabel.text = "???";
          this.waterConsumptionLabel.text = "???";
        }
      }
      else
      {
        NGUITools.SetActive(this.travelContainer, false);
      }
    }
  }
}
