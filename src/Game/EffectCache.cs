/*
 * Plays pooled visual effects where food, ship corpses and ships are destroyed. Awake subscribes
 * to the three destroy events, Start builds one pool per effect type under this object, and each
 * handler takes a free effect, copies the destroyed object's position and rotation, and runs it
 * with its color. A finished effect is deactivated and returned by its pool; OnDestroy
 * unsubscribes and cancels pending filling.
 */
using Core;
using Game.Fleets;
using Game.Foods;
using UnityEngine;

namespace Game
{
    public class EffectCache : BaseGameEntity
    {
        [Tooltip ("Prefab used to fill destroy food effects pool.")]
        public FoodDestroyEffect foodDestroyEffectPrefab;
        [Tooltip ("How many destroy food effects to create to be enough to play on the level at once.")]
        public int foodDestroyEffectPoolSize;
        [Tooltip ("Prefab used to fill destroy corpse effects pool.")]
        public CorpseDestroyEffect corpseDestroyEffectPrefab;
        [Tooltip ("How many destroy corpse effects to create to be enough to play on the level at once.")]
        public int corpseDestroyEffectPoolSize;
        [Tooltip ("Prefab used to fill destroy ship effects pool.")]
        public ShipDestroyEffect shipDestroyEffectPrefab;
        [Tooltip ("How many destroy ship effects to create to be enough to play on the level at once.")]
        public int shipDestroyEffectPoolSize;

        /// <summary>
        /// Each pool is filled only with its own prefab type, which is what makes the casts in the
        /// handlers match.
        /// </summary>
        private EffectsPool foodDestroyEffects;
        private EffectsPool corpseDestroyEffects;
        private EffectsPool shipDestroyEffects;

        /// <summary>
        /// Each ListenTo here has an Ignore with the same event and handler in OnDestroy.
        /// </summary>
        private void Awake()
        {
            // Subscribe to relative events.
            ListenTo<Food>(GameEvent.FOOD_DESTROYED, OnShowFoodDestroyEffect);
            ListenTo<ShipCorpse>(GameEvent.CORPSE_DESTROYED, OnShowCorpseDestroyEffect);
            ListenTo<Ship>(GameEvent.SHIP_DESTROYED, OnShowShipDestroyEffect);
        }

        private void Start()
        {
            // Create and fill an efects pool.
            foodDestroyEffects = new EffectsPool(foodDestroyEffectPoolSize, transform);
            foodDestroyEffects.Fill(foodDestroyEffectPrefab);
            corpseDestroyEffects = new EffectsPool(corpseDestroyEffectPoolSize, transform);
            corpseDestroyEffects.Fill(corpseDestroyEffectPrefab);
            shipDestroyEffects = new EffectsPool(shipDestroyEffectPoolSize, transform);
            shipDestroyEffects.Fill(shipDestroyEffectPrefab);
        }

        private void OnDestroy()
        {
            // Unsubscribe to events.
            Ignore<Ship>(GameEvent.SHIP_DESTROYED, OnShowShipDestroyEffect);
            Ignore<ShipCorpse>(GameEvent.CORPSE_DESTROYED, OnShowCorpseDestroyEffect);
            Ignore<Food>(GameEvent.FOOD_DESTROYED, OnShowFoodDestroyEffect);

            // Pools already may be filled after target get destroyed. So we shoul cancel that task.
            foodDestroyEffects.CancelFill();
            corpseDestroyEffects.CancelFill();
            shipDestroyEffects.CancelFill();
        }

        private void OnShowFoodDestroyEffect(Food destroyedFood)
        {
            Effect effect = foodDestroyEffects.GetObject();
            // When GetObject returns null nothing is shown for this destruction; no extra effect
            // is created.
            if (effect != null)
            {
                effect.transform.position = destroyedFood.transform.position;
                effect.transform.rotation = destroyedFood.transform.rotation;
                ((FoodDestroyEffect)effect).Run(destroyedFood.color);
            }
        }

        private void OnShowCorpseDestroyEffect(ShipCorpse killedCorpse)
        {
            Effect effect = corpseDestroyEffects.GetObject();
            if (effect != null)
            {
                effect.transform.position = killedCorpse.transform.position;
                effect.transform.rotation = killedCorpse.transform.rotation;
                ((CorpseDestroyEffect)effect).Run(killedCorpse.color, killedCorpse.animationId);
            }
        }

        private void OnShowShipDestroyEffect(Ship killedShip)
        {
            Effect effect = shipDestroyEffects.GetObject();
            if (effect != null)
            {
                // Ships are placed from their own position and rotation properties rather than
                // their transform, unlike food and corpses.
                effect.transform.position = killedShip.position;
                effect.transform.rotation = killedShip.rotation;
                ((ShipDestroyEffect)effect).Run(killedShip.color, killedShip.animationId);
            }
        }

        /// <summary>
        /// Holds inactive effects parented under the cache; they leave through GetObject and come
        /// back through the OnEffectFinished callback.
        /// </summary>
        private class EffectsPool : Core.ObjectsPoolWithDelayedFill<Effect>
        {
            private Transform effectsContainer;

            public EffectsPool(int size, Transform effectsContainer) : base (size, 1)
            {
                this.effectsContainer = effectsContainer;
            }

            override protected void Setup(Effect effect)
            {
                effect.transform.parent = effectsContainer;
                // Subscribed once per effect at setup, so every finished run returns the effect to
                // the pool that owns it.
                effect.OnEffectFinished += OnEffectFinished;
                effect.gameObject.SetActive(false);
            }

            private void OnEffectFinished(Effect effect)
            {
                // Deactivation also triggers Effect.OnDisable, which rebinds the animator to its
                // default state.
                effect.gameObject.SetActive(false);
                ReturnObject(effect);
            }
        }
    }
}
