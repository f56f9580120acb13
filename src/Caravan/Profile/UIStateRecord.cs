using System;
using System.Runtime.Serialization;

namespace Caravan.Profile
{
    /// <summary>
    /// Saved state of the UI (window positions and the like) that belongs to a player profile.
    /// </summary>
    [Serializable]
    [DataContract]
    public class UIStateRecord
    {
    }
}
