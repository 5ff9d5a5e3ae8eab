namespace CalvoTra.UnityCommons.Network
{
	/// <summary>
	/// The number that names a packet type on the wire; equal ids are equal keys.
	/// </summary>
	public class PacketId
	{
		private readonly int id;

		public PacketId(int id)
		{
			this.id = id;
		}

		public int Id { get { return id; } }

		public override bool Equals(object obj)
		{
			PacketId other = obj as PacketId;
			return other != null && other.id == id;
		}

		public override int GetHashCode()
		{
			return id;
		}

		public override string ToString()
		{
			return id.ToString();
		}
	}
}
