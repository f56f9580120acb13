using UnityEngine;

namespace Caravan.Buffs
{
    /// <summary>
    /// One line of a buff tooltip: the localization id of the label, the value text and its colour.
    /// </summary>
    public struct BuffValueDisplay
    {
        public string labelLocaId;
        public string value;
        public Color color;
    }
}
