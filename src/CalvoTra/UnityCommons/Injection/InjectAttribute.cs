using System;

namespace CalvoTra.UnityCommons.Injection
{
	/// <summary>
	/// Marks a field that is to receive a shared service instance.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class InjectAttribute : Attribute
	{
	}
}
