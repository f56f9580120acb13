/*
 * Keeps an icon on the UI camera over an interactable world point, chooses the icon's sprite from
 * the point's type, and builds one pooled agent row for each of the point's agent records.
 * Assigning Target does most of the setup: it caches the point's box collider, sets the sprite and
 * rebuilds the agent rows. Setting Active fades the icon in or out. LateUpdate re-projects the
 * point's position every frame, and clicks and hovers on the icon reach the target through
 * SendMessage only while the indicator is active. Agent rows are created hidden; ShowAgents and
 * HideAgents fade them in and out.
 */
using Caravan.Encounter;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Caravan.UI
{
    public class UIInteractablePointIndicator : CachedMonoBehaviour
    {
        [SerializeField]
        private UISprite iconSprite;

        [Header("Sprites")]
        [SerializeField]
        private SerializedSprite tradeSprite;

        [SerializeField]
        private SerializedSprite questSprite;

        [SerializeField]
        private SerializedSprite genericSprite;

        [SerializeField]
        private SerializedSprite hireHeroSprite;

        [SerializeField]
        private SerializedSprite hireAuxiliarySprite;

        [SerializeField]
        private SerializedSprite trainingSprite;

        [SerializeField]
        private SerializedSprite waterSprite;

        [Header("Agents")]
        [SerializeField]
        private UITable agentTable;

        [SerializeField]
        private GameObject agentPrefab;

        /// <summary>
        /// World point being tracked. While it is null, UpdatePosition keeps projecting
        /// lastWorldPosition.
        /// </summary>
        private InteractablePoint target;

        /// <summary>
        /// Requested visibility. The Active setter compares against it, so a fade starts only on a
        /// real change.
        /// </summary>
        private bool isActive;

        /// <summary>
        /// Last anchor in world space. It is kept so the indicator holds its screen spot after the
        /// target is cleared.
        /// </summary>
        private Vector3 lastWorldPosition;

        /// <summary>
        /// Box collider of the target, fetched once per Target assignment. When present, the icon
        /// anchors to the collider's top edge instead of the transform origin.
        /// </summary>
        private BoxCollider2D cachedCollider;

        /// <summary>
        /// Agent rows owned by this indicator, one per agent record. ClearAgents hands them back to
        /// GameObjectPool.
        /// </summary>
        private List<UIInteractablePointIndicatorAgent> spawnedAgents = new List<UIInteractablePointIndicatorAgent>();

        /// <summary>
        /// Static, so every indicator shares these tween configurations.
        /// </summary>
        private static GoTweenConfig tweenInAlphaConfig = new GoTweenConfig().floatProp("alpha", 1f, false);

        private static GoTweenConfig tweenInScaleConfig = new GoTweenConfig().scale(1f, false).setEaseType(GoEaseType.BackOut);

        private static GoTweenConfig tweenOutAlphaConfig = new GoTweenConfig().floatProp("alpha", 0f, false);

        private static GoTweenConfig tweenOutScaleConfig = new GoTweenConfig().scale(0f, false).setEaseType(GoEaseType.BackIn);

        public bool Active
        {
            get
            {
                return this.isActive;
            }
            set
            {
                // Setting the same value again does nothing, so a running fade is not restarted.
                if (this.isActive != value)
                {
                    if (value)
                    {
                        this.TweenIn();
                    }
                    else
                    {
                        this.TweenOut();
                    }
                }
                this.isActive = value;
            }
        }

        public InteractablePoint Target
        {
            get
            {
                return this.target;
            }
            set
            {
                this.target = value;
                // Cleared first so that a null target, or one without settings, does not keep the
                // previous target's collider.
                this.cachedCollider = null;
                if (this.target && this.target.InteractablePointSettings)
                {
                    this.cachedCollider = this.target.GetComponent<BoxCollider2D>(true);
                    // A type with no case here leaves the icon showing whatever sprite it had
                    // before.
                    switch (this.target.InteractablePointSettings.Type)
                    {
                        case InteractablePointType.TradeGoods:
                        case InteractablePointType.TradeEquipment:
                            this.iconSprite.ApplySerializedSprite(this.tradeSprite, true, false);
                            break;
                        case InteractablePointType.TradeHelperAndPackAnimals:
                            this.iconSprite.ApplySerializedSprite(this.hireAuxiliarySprite, true, false);
                            break;
                        case InteractablePointType.TradeBlessings:
                            this.iconSprite.ApplySerializedSprite(this.genericSprite, true, false);
                            break;
                        case InteractablePointType.RefillWater:
                            this.iconSprite.ApplySerializedSprite(this.waterSprite, true, false);
                            break;
                        case InteractablePointType.GetQuest:
                            this.iconSprite.ApplySerializedSprite(this.questSprite, true, false);
                            break;
                        case InteractablePointType.TrainHeros:
                            this.iconSprite.ApplySerializedSprite(this.trainingSprite, true, false);
                            break;
                    }
                }
                // Also runs for a null target, where it only clears the old rows.
                this.UpdateAgents();
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // Starts transparent so the first TweenIn fades up from zero.
            this.iconSprite.alpha = 0f;
            // The template stays inactive; UpdateAgents activates and deactivates each clone
            // separately.
            NGUITools.SetActive(this.agentPrefab, false);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            this.agentTable.repositionNow = true;
        }

        private void LateUpdate()
        {
            this.UpdatePosition();
        }

        /// <summary>
        /// NGUI delivers this as an event message. DontRequireReceiver lets the target lack a
        /// handler without an error.
        /// </summary>
        protected virtual void OnClick()
        {
            if (this.Target && this.Active)
            {
                this.target.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            }
        }

        public void OnHover(bool isOver)
        {
            if (this.Target && this.Active)
            {
                this.target.SendMessage("OnHover", isOver, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>
        /// Hovering an agent row counts as hovering the icon; the agent argument is not used.
        /// </summary>
        public void OnHoverAgent(UIInteractablePointIndicatorAgent agent, bool isOver)
        {
            this.OnHover(isOver);
        }

        /// <summary>
        /// Hovering the point's own collider toggles the target's agent selection instead of
        /// forwarding a hover.
        /// </summary>
        public void OnHoverWorldCollider(bool isOver)
        {
            this.SetAgentSelectionVisible(isOver);
        }

        private void SetAgentSelectionVisible(bool visible)
        {
            if (this.Target)
            {
                // The selection appears only when the target is interactable; otherwise even a
                // hover-in hides it.
                if (visible && this.Target.IsInteractable)
                {
                    this.Target.ShowAgentSelectionExclusive();
                }
                else
                {
                    this.Target.HideAgentSelection();
                }
            }
        }

        private void UpdatePosition()
        {
            if (this.target)
            {
                this.lastWorldPosition = this.target.cachedTransform.position;
                if (this.cachedCollider)
                {
                    // Top centre of the box in local space. For example, center (0,1) and size
                    // (2,4) give local (0,3), which TransformPoint then converts to world space.
                    Vector2 localPoint = new Vector2(this.cachedCollider.center.x, this.cachedCollider.center.y + this.cachedCollider.size.y * 0.5f);
                    this.lastWorldPosition = this.target.cachedTransform.TransformPoint(localPoint);
                }
            }
            // Maps world to main-camera viewport (0..1), then viewport to UI-camera world space,
            // with z fixed at 1. A point at the screen centre gives viewport (0.5,0.5) and lands
            // at the centre of the UI camera's view.
            Vector3 vector = Camera.main.WorldToViewportPoint(this.lastWorldPosition);
            Vector3 vector2 = UICamera.mainCamera.ViewportToWorldPoint(vector);
            vector2.z = 1f;
            this.cachedTransform.position = vector2;
        }

        private void TweenIn()
        {
            // The object is activated before fading so the fade is visible. Killing older tweens
            // stops a pending fade-out callback from deactivating it mid fade-in.
            NGUITools.SetActive(base.gameObject, true);
            this.iconSprite.alpha = 0f;
            Go.killAllTweensWithTarget(this.iconSprite);
            Go.to(this.iconSprite, 0.5f, tweenInAlphaConfig);
        }

        private void TweenOut()
        {
            Go.killAllTweensWithTarget(this.iconSprite);
            // The object is deactivated only once alpha reaches 0, while the agent rows fade out
            // at the same time.
            Go.to(this.iconSprite, 0.5f, tweenOutAlphaConfig.onComplete(delegate (AbstractGoTween t)
            {
                NGUITools.SetActive(base.gameObject, false);
            }));
            this.HideAgents();
        }

        private void UpdateAgents()
        {
            this.ClearAgents();
            if (this.target)
            {
                int count = this.target.AgentRecords.Count;
                // Each clone is briefly activated while it is filled in, then deactivated, so rows
                // stay hidden until ShowAgents.
                for (int i = 0; i < count; i++)
                {
                    GameObject gameObject = GameObjectPool.Instantiate(this.agentPrefab, this.agentTable.transform);
                    NGUITools.SetActive(gameObject, true);
                    UIInteractablePointIndicatorAgent component = gameObject.GetComponent<UIInteractablePointIndicatorAgent>();
                    component.InteractablePoint = this.target;
                    component.Indicator = this;
                    component.UpdateData(this.target.AgentRecords[i]);
                    NGUITools.SetActive(gameObject, false);
                    this.spawnedAgents.Add(component);
                }
                // Asks the table to lay out the new rows.
                this.agentTable.repositionNow = true;
            }
        }

        private void ClearAgents()
        {
            int count = this.spawnedAgents.Count;
            for (int i = 0; i < count; i++)
            {
                UIInteractablePointIndicatorAgent uIInteractablePointIndicatorAgent = this.spawnedAgents[i];
                GameObjectPool.ReturnToPool(uIInteractablePointIndicatorAgent.gameObject);
            }
            this.spawnedAgents.Clear();
        }

        public void ShowAgents()
        {
            int count = this.spawnedAgents.Count;
            for (int i = 0; i < count; i++)
            {
                UIInteractablePointIndicatorAgent uIInteractablePointIndicatorAgent = this.spawnedAgents[i];
                NGUITools.SetActive(uIInteractablePointIndicatorAgent.gameObject, true);
                // Activation runs the row's OnEnable, which resets Alpha to 0, so TweenIn fades up
                // from zero.
                uIInteractablePointIndicatorAgent.TweenIn();
            }
            this.agentTable.repositionNow = true;
        }

        public void HideAgents()
        {
            int count = this.spawnedAgents.Count;
            for (int i = 0; i < count; i++)
            {
                UIInteractablePointIndicatorAgent agent = this.spawnedAgents[i];
                // Each row is deactivated once its own fade completes. Rows that never tweened in
                // ignore TweenOut, so this callback never runs for them.
                agent.TweenOut(delegate (AbstractGoTween tween)
                {
                    NGUITools.SetActive(agent.gameObject, false);
                });
            }
        }

        /// <summary>
        /// Resets for pool reuse. Fields are set directly, bypassing the setters, so no sprite
        /// change, agent rebuild or fade is triggered.
        /// </summary>
        private void OnReturnedToPool()
        {
            this.ClearAgents();
            this.iconSprite.alpha = 0f;
            this.target = null;
            this.isActive = false;
        }
    }
}
