/*
 * Holds two fixed string lookup tables: a resources table whose keys map to themselves, and a shop
 * icon table from item keys to icon names.
 */
using System.Collections.Generic;

namespace GoopEscape.Logic
{
	public class ResourcesManager
	{
		private Dictionary<string, string> resourcesDictionary = new Dictionary<string, string>
		{
			{ "backgrounds", "backgrounds"},
			{"teams", "teams"}
		};

		public IDictionary<string, string> ResourcesDictionary
		{
			get { return resourcesDictionary;}
		}


		/// <summary>
		/// Several items share one icon name, for example all four hints packs and all four undo
		/// packs.
		/// </summary>
		private Dictionary<string, string> shopIconsDictionary = new Dictionary<string, string>
		{
			{ "coins250", "coins250"},
			{ "coins500", "purse500"},
			{ "coins750", "put_of_gold750"},
			{ "coins1000", "chest1000"},
			{ "hints15", "Hints-C"},
			{ "hints30", "Hints-C"},
			{ "hints75", "Hints-C"},
			{ "hints150", "Hints-C"},
			{ "undo50", "Undo"},
			{ "undo100", "Undo"},
			{ "undo200", "Undo"},
			{ "undo500", "Undo"},
			{ "energy", "Molniya"},
			{ "destroyer_goop", "white-goop128х128"},
			{ "backgrounds", "shop-icon-backgrounds"},
			{ "teams", "shop-icon-goops"}
		};

		public IDictionary<string, string> ShopIconsDictionary
		{
			get { return shopIconsDictionary;}
		}
	}
}
