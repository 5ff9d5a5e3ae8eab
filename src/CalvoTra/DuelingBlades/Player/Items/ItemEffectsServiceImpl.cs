/*
 * Tracks the timed item effects currently active, at most one per ItemType. Effects arrive from
 * the server as item ids with start times and are resolved to DurationItemTemplate. They are
 * stored only while time remains, and each stored effect registers a GlobalTimer event that
 * removes it when its time runs out. Readers get an effect by type, or the shared NULL_EFFECT when
 * none is active.
 */
using System;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Items.PacketData;
using CalvoTra.DuelingBlades.Items;
using CalvoTra.DuelingBlades.DataContainers;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Player.Items
{
	public class ItemEffectsServiceImpl : ItemEffectsService
	{
		public GlobalTimer globalTimer;
		public ItemTemplateData itemTemplateData;
		
		/// <summary>
		/// Keyed by ItemType, so a new effect of a type already present replaces the old one.
		/// </summary>
		public readonly Dictionary<ItemType, ItemEffect> Effects = new Dictionary<ItemType, ItemEffect> ();

		#region ItemEffectsService Implementation

		/// <summary>
		/// Returns the dictionary's live value collection, so it reflects later additions and
		/// removals.
		/// </summary>
		public ICollection<ItemEffect> ItemEffects {
			get { return Effects.Values; }
		}

		/// <summary>
		/// Looks up each item id in ItemTemplateData and adds it with its start time; effects
		/// already over are skipped inside AddItemEffect.
		/// </summary>
		public void StartItemEffects (ItemEffectData[] itemEffectData) {
			Debug.Log ("Loading Item Effects " + itemEffectData.Length);
			foreach (ItemEffectData it in itemEffectData) {
				DurationItemTemplate durationTemplate = itemTemplateData.ItemTemplates[it.ItemId] as DurationItemTemplate;
				AddItemEffect (durationTemplate, it.StartTime);
			}
		}

		public void AddItemEffect (DurationItemTemplate durationItemTemplate, long startTime)
		{
			// The start is converted from epoch milliseconds and shifted by one minute before the
			// duration hours are added to form EndTime.
			DateTime startDateTime = UnityCommons.Util.DateUtil.GetEpocDateTime (startTime) + TimeSpan.FromMinutes (1d);
			DateTime endTime = startDateTime.AddHours (durationItemTemplate.DurationHours);
			// Example: start 1,000,000 ms, 2 hours gives 1,000,000 + 7,200,000 minus now.
			long durationMillis = startTime + (long)(durationItemTemplate.DurationHours * 60f * 60f * 1000f) - UnityCommons.Util.DateUtil.CurrentEpocTimeMillis ();
			// A delay of zero or less means the effect has already expired: nothing is stored and
			// no timer is registered.
			if (durationMillis > 0) {
				Debug.Log ("Adding item effect type:  " + durationItemTemplate.ItemType + " item id " + durationItemTemplate.ItemId +
					" milli left " + durationMillis);
				ItemEffect itemEffect = new ItemEffect (endTime, durationItemTemplate);
				Effects [durationItemTemplate.ItemType] = itemEffect;
				// The removal task captures the shared dictionary, type and effect, so it removes the
				// entry only if that same effect still holds the type when it fires.
				TimerEventCall timerCall = new EndItemEffectTask (Effects, durationItemTemplate.ItemType, itemEffect).EndEffect;
				globalTimer.registerTimerEvent(new TimerEventCall(timerCall), durationMillis);
			} else {
				Debug.Log ("Item effect attempting to load: " + durationItemTemplate.ItemType + " but negative time remaining.");
			}
		}
		
		/// <summary>
		/// Never returns null; when no effect is active, callers get NULL_EFFECT, whose template is
		/// null.
		/// </summary>
		public ItemEffect GetItemEffect (ItemType itemType)
		{
			return Effects.ContainsKey (itemType) ? Effects [itemType] : ItemEffect.NULL_EFFECT;
		}

		/// <summary>
		/// Holds everything one removal needs, so the timer callback can be a parameterless method.
		/// </summary>
		private class EndItemEffectTask 
		{
			private readonly Dictionary<ItemType, ItemEffect> effects;
			private readonly ItemType effectType;
			private readonly ItemEffect effect;
		
			public EndItemEffectTask (Dictionary<ItemType, ItemEffect> effects, ItemType effectType, ItemEffect effect)
			{
				this.effects = effects;
				this.effectType = effectType;
				this.effect = effect;
			}
	
			public void EndEffect()
			{
				ItemEffect current;
				if (effects.TryGetValue(effectType, out current) && object.ReferenceEquals(current, effect)) {
					effects.Remove(effectType);
				}
			}
		}

		#endregion
	}
}
