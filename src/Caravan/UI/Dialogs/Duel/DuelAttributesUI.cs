/*
 * Groups the inspector references for one combatant's side of the duel screen: labels for name,
 * rank, professions, health and points, and a label, die drop zone and dice grid for each of
 * offense, defense and guile. It holds no logic of its own; the code that owns an instance reads
 * and writes these fields.
 */
using UnityEngine;

namespace Caravan.UI.Dialogs.Duel
{
    [System.Serializable]
    public class DuelAttributesUI
    {
        [SerializeField] public UILabel offenseLabel;
        [SerializeField] public UILabel defenseLabel;
        [SerializeField] public UILabel guileLabel;
        [SerializeField] public UIDieDropZone offenseDropZone;
        [SerializeField] public UIDieDropZone defenseDropZone;
        [SerializeField] public UIDieDropZone guileDropZone;
        [SerializeField] public UILabel healthLabel;
        [SerializeField] public UIGrid offenseDiceGrid;
        [SerializeField] public UIGrid defenseDiceGrid;
        [SerializeField] public UIGrid guileDiceGrid;
        [SerializeField] public UILabel offenseGuileLabel;
        [SerializeField] public UILabel guileDefenseLabel;
        [SerializeField] public UILabel defenseOffenseLabel;
        [SerializeField] public UILabel professionsLabel;
        [SerializeField] public UILabel rankLabel;
        [SerializeField] public UILabel nameLabel;
        [SerializeField] public UILabel pointsLabel;
    }
}
