/*
 * Keeps the purchase entries and returns the first one whose Id matches, or null. A null All list
 * makes the lookup throw.
 */
namespace com.valnoza.config.generated{
	using System.Collections.Generic;
	public class ChinaIAPManager
	{
		public ChinaIAPManager(List<ChinaIAPEntry> all)
		{
			this.All = all;
		}

		public List<ChinaIAPEntry> All{ get; set; }

		public ChinaIAPEntry FindById(string id)
		{
			foreach(var a in this.All)
			{
				if( a.Id == id )
				{
					return a;
				}
			}
			return null;
		}
	}
}
