/*
 * Declares an empty class that has only a parameterless constructor.
 */
using cz.belletix.db;
using cz.belletix.log;

namespace cz.belletix.isor.BaseObjects
{
	public class baseServices
	{
		
		public baseServices()
		{
		}
	}
}
