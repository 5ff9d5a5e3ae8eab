/*
 * Lifetime of an injected binding: no scope, a singleton, or a singleton created eagerly.
 */
namespace CalvoTra.UnityCommons.Injection
{
	internal enum InjectionScope
	{
		NO_SCOPE,
		SINGLETON,
		EAGER_SINGLETON
	}
}
