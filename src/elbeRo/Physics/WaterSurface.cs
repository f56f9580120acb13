/*
 * Reacts to a Liquid component on the same object. Entering or leaving spawns a splash prefab and
 * plays a sound, and entering, leaving or floating may spawn a ripple. Splashes are pooled
 * instances counted while alive, and at five live splashes the enter and leave handlers return
 * early. Ripples reuse one pooled particle instance, and rippleList remembers recent ripple spots
 * until a random expiry so that nearby ripples are suppressed. Start subscribes to the Liquid
 * events and OnDestroy unsubscribes.
 */
using System.Collections.Generic;
using elbeRo.Physics;
using UnityEngine;

namespace elbeRo.Physics
{
    [AddComponentMenu("ELBERO/Water/WaterSurface")]
    public class WaterSurface : CachedMonoBehaviour
    {
        private const int maxSplashes = 5;
        /// <summary>
        /// Raised in SpawnSplash and lowered when a splash instance goes back to the pool.
        /// </summary>
        private int numSplashes;

        public GameObject EnterWaterSplashSmall;
        public GameObject EnterWaterSplashMedium;
        public GameObject WaterRipple;

        private GameObject rippleInstance;
        /// <summary>
        /// Upper bound, in seconds, of the random lifetime given to each ripple entry.
        /// </summary>
        private float time = 2.0f;

        private List<Ripple> rippleList = new List<Ripple>();

        class Ripple : IPoolObject
        {
            public Vector3 position;
            public float time;

            public Ripple()
            {
            }

            public void OnReturnedToPool()
            {
                this.time = 0;
                this.position = Vector3.zero;
            }
        }

        protected override void Awake()
        {
            this.rippleInstance = GameObjectPool.Instantiate(this.WaterRipple);
        }

        void Start()
        {
            var myliquid = this.GetComponent<Liquid>();
            myliquid.LiquidLeft += this.OnLeaveWater;
            myliquid.LiquidEntered += this.OnEnterWater;
            myliquid.LiquidFloat += this.OnFloatWater;
        }

        void Update()
        {
            // update ripples
            for (var i = this.rippleList.Count; --i >= 0;)
            {
                if (Time.time >= this.rippleList[i].time)
                {
                    ObjectPoolManager.ReturnObject(this.rippleList[i]);
                    this.rippleList.RemoveAt(i);
                }
            }
        }

        void OnEnterWater(Liquid l, Buoyancy other, Vector3 position)
        {
            if (this.numSplashes >= maxSplashes)
                return;

            // Entering requires an initialized Buoyancy, while leaving only requires one to exist.
            if (!other || !other.IsInitialized)
                return;

            var vel = 0.0f;
            var mass = 2.0f;

            var rigidbody = other ? other.GetComponent<Rigidbody>() : null;
            if (rigidbody && !rigidbody.isKinematic)
            {
                vel = rigidbody.velocity.sqrMagnitude;
                mass = rigidbody.mass;
            }

            // sqrMagnitude is compared, so the medium splash needs a speed above about 7.07 and a
            // mass of 5 or more. Without a non-kinematic Rigidbody, mass stays 2 and the small
            // splash is always used.
            var bigSplash = vel > 50 && mass >= 5;
            this.SpawnSplash(position, bigSplash ? this.EnterWaterSplashMedium : this.EnterWaterSplashSmall);
            AudioManager.Play("enterwater", null);

            if (other.useRipples)
            {
                this.SpawnRipple(position);
            }
        }

        void OnLeaveWater(Liquid l, Buoyancy other, Vector3 position)
        {
            if (this.numSplashes >= maxSplashes)
                return;

            if (!other)
                return;

            var vel = 0.0f;
            var mass = 2.0f;

            var rigidbody = other ? other.GetComponent<Rigidbody>() : null;
            if (rigidbody && !rigidbody.isKinematic)
            {
                vel = rigidbody.velocity.sqrMagnitude;
                mass = rigidbody.mass;
            }

            var bigSplash = vel > 50 && mass >= 5;
            this.SpawnSplash(position, bigSplash ? this.EnterWaterSplashMedium : this.EnterWaterSplashSmall);
            AudioManager.Play("splash", null);

            if (other.useRipples)
            {
                this.SpawnRipple(position);
            }
        }

        void OnFloatWater(Liquid l, Buoyancy other, Vector3 position)
        {
            // Floating only spawns ripples while submerged is below 1.
            if (other && other.useRipples && other.submerged < 1)
            {
                this.SpawnRipple(position);
            }
        }

        void OnDestroy()
        {
            var myliquid = this.GetComponent<Liquid>();
            myliquid.LiquidLeft -= this.OnLeaveWater;
            myliquid.LiquidEntered -= this.OnEnterWater;
            myliquid.LiquidFloat -= this.OnFloatWater;

            if (this.rippleInstance)
            {
                this.rippleInstance.GetComponent<ParticleSystem>().Stop(true);
                GameObjectPool.ReturnToPool(this.rippleInstance);
                this.rippleInstance = null;
            }
        }

        void SpawnRipple(Vector3 position)
        {
            if (this.rippleInstance)
            {
                var dospawn = true;
                foreach (var ripple in this.rippleList)
                {
                    // A new ripple is skipped if any remembered ripple lies within the square root
                    // of 8, about 2.83 units.
                    if ((position - ripple.position).sqrMagnitude < 8)
                    {
                        dospawn = false;
                    }
                }

                if (dospawn)
                {
                    // The single ripple instance is moved and replayed, so each new ripple
                    // restarts it at the new spot.
                    this.rippleInstance.transform.position = position;
                    this.rippleInstance.GetComponent<ParticleSystem>().Play();

                    var ripple = ObjectPoolManager.CreateObject<Ripple>();
                    ripple.position = position;
                    // Expires at a random moment up to time seconds from now, after which Update
                    // drops it.
                    ripple.time = Time.time + Random.value * time;
                    this.rippleList.Add(ripple);
                }
            }
        }

        void SpawnSplash(Vector3 position, GameObject prefab)
        {
            if (prefab != null)
            {
                this.numSplashes++;
                var go = GameObjectPool.Instantiate(prefab);
                GameObjectPool.RegisterOnReturned(go, this.HandleSplashInstanceReturnedToPoolEvent);

                go.transform.position = position;
                go.transform.rotation = prefab.transform.rotation;
            }
        }

        void HandleSplashInstanceReturnedToPoolEvent(GameObject go)
        {
            this.numSplashes--;
            // Unregisters the callback so that a reused instance does not lower the count again
            // when it is returned later.
            GameObjectPool.RemoveOnReturned(go, this.HandleSplashInstanceReturnedToPoolEvent);
        }
    }
}
