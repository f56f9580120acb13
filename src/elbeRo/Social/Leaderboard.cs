/*
 * Inspector-editable record of one leaderboard's identifiers: a default Id plus optional
 * per-platform ids, which the tooltips label iOS, Amazon and Google. Each platform getter falls
 * back to Id, logging a warning, when its own id is null or empty. A leaderboard with only Id set
 * therefore resolves on every platform. The fields are private and serialized, so values come from
 * the Unity inspector or serialized data rather than from code.
 */
using System;
using UnityEngine;

namespace elbeRo.Social
{

    [Serializable]
    public class LeaderBoard
    {
        [SerializeField]
        private string id;

        [SerializeField]
        [Tooltip("iOS")]
        private string gameCenterId;

        [SerializeField]
        [Tooltip("Amazon")]
        private string gameCircleId;

        [SerializeField]
        [Tooltip("Google")]
        private string gameServicesId;

        public string Id {
            get { return id; }
        }

        public string GameCenterId {
            get 
            {
                // The warning is logged on every read that falls back, not only once.
                if (string.IsNullOrEmpty(gameCenterId))
                {
                    Debug.LogWarning("No GameCenterId defined for leaderboard, using default Id instead");
                    return Id;
                }

                return gameCenterId; 
            }
        }

        public string GameCircleId { 
            get 
            {
                if (string.IsNullOrEmpty(gameCircleId))
                {
                    Debug.LogWarning("No GameCircleId defined for leaderboard, using default Id instead");
                    return Id;
                }

                return gameCircleId;
            }
        }

        public string GameServicesId { 
            get 
            {
                if (string.IsNullOrEmpty(gameServicesId))
                {
                    Debug.LogWarning("No GameServicesId defined for leaderboard, using default Id instead");
                    return Id;
                }

                return gameServicesId;
            }
        }
    }
}
