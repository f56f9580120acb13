using Caravan.GameTime;
using Caravan.UI;
using elbeRo.UI.Menu;
using UnityEngine;

namespace Caravan.Host
{
    /// <summary>
    /// Screens (jobs G1-G2): the scene's UI as plain GameObjects with the widgets that the screens bind
    /// (Resources "Screens/UI": the menus of the MenuManager with the main menu, the profile selection and the HUD,
    /// the loading screen and the map with its random encounter indicators) and the main camera. The other command
    /// files switch the menus where the screens' handlers do (main menu and profile selection: "HUD").
    /// </summary>
    public static class ScreenCommands
    {
        public static void Register()
        {
            Host.Register("hud", "hud - what the HUD shows: credits, water, time, speed and the heroes' medals", Hud);

            if (!MonoBehaviourSingleton<MenuManager>.Instance)
            {
                Object.Instantiate(Resources.Load<GameObject>("Screens/UI")).name = "UI Root";
            }
            if (!Camera.main)
            {
                Object.Instantiate(Resources.Load<GameObject>("Screens/MainCamera")).name = "Main Camera";
            }
        }

        // UIHUD.UpdateCredits / UpdateWater / UpdateTime / UpdateCaravanSpeed / UpdateHeros: the HUD's labels
        private static void Hud(string[] args)
        {
            UIHUD hud = UIHUD.Instance;
            if (!hud || !hud.gameObject.activeInHierarchy)
            {
                Host.Print("The HUD is not shown: start a new game or load one.");
                return;
            }

            // The time label is written in the HUD's next Update (UpdateTime), from the game time
            Host.Print("Credits " + Label(hud, "Credits") + ", water " + Label(hud, "Water") + " (" + Label(hud, "WaterPerDay") + " per day), time "
                + GameTimeManager.Instance.Time.GetLocalizedShort() + ", speed " + Label(hud, "Speed") + " km/h.");
            foreach (UIHeroItem medal in hud.GetComponentsInChildren<UIHeroItem>())
            {
                Host.Print("  " + medal.HeroRecord.GetLocalizedAgentName() + ": health " + medal.SubCaravanRecord.GetHealth() + "/" + medal.SubCaravanRecord.GetMaxHealth());
            }
        }

        private static string Label(UIHUD hud, string name)
        {
            Transform child = hud.transform.Find(name);
            return child ? child.GetComponent<UILabel>().text : "-";
        }
    }
}
