/*
 * Chooses big-endian or little-endian byte order for a buffer.
 */
using System;
namespace CalvoTra.UnityCommons.Network.Buffer
{
	public enum ByteOrder
	{
		BIG_ENDIAN, 
		LITTLE_ENDIAN
	}
}
