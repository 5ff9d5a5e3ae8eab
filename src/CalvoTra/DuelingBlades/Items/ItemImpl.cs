/*
 * Base for concrete items, binding a unique id and a stack count to a template of type T.
 */
using CalvoTra.DuelingBlades.Player;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Items
{
	public abstract class ItemImpl<T> : Item where T : ItemTemplate
	{
		private readonly long uniqueId;
		/// <summary>
		/// Typed access to the template; Template returns the same object as the base ItemTemplate
		/// type.
		/// </summary>
		public readonly T ItemTemplate;
		private int count;
		
		protected Texture2D uiTexture;

		protected ItemImpl (long uniqueId, int count, T template)
		{
			this.uniqueId = uniqueId;
			this.ItemTemplate = template;
			this.count = count;
		}
		
		public long UniqueId {
			get {
				return uniqueId;
			}
		}
		
		public CalvoTra.DuelingBlades.Items.ItemTemplate Template {
			get {
				return ItemTemplate;
			}
		}
		
		/// <summary>
		/// Count and setCount write the same field, so either one changes the stack size.
		/// </summary>
		public int Count {
			get {
				return count;
			}
			set {
				count = value;
			}
		}
		
		public void setCount (int count)
		{
			this.count = count;
		}

		/// <summary>
		/// Subclasses decide whether an item is usable and what using it does.
		/// </summary>
		public abstract bool CanUseItem (GamePlayer player);

		public abstract void UseItem (GamePlayer player);
	}
}
