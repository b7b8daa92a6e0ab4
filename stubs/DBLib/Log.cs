// Replacement for the maker's data-access library: the log namespace, which the base objects
// import and use nothing from. A namespace is seen from another assembly only through a type in
// it, hence the one empty type.
namespace cz.belletix.log
{
	internal static class LogNamespace
	{
	}
}
