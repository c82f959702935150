// The inventory's packets: equip, buy, sell, expand, upgrade, options, disassemble, fibers, fishmeal, bait making.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		partial void Inventory(int num, JObject p, JObject q, ref JObject a)
		{
			if (p == null)
				return;
			JObject info = (JObject)p["info"];
			JObject inven = (JObject)p["inven"];
			switch (num)
			{
				case 1302: // equip the rod, line or lure of that inventory index
					long idx = (long)q["invenIDX"];
					foreach (string g in new[] { "rod", "line", "lure" })
						if (inven[g + "Data"].Any(i => (long)i[g + "IDX"] == idx))
						{
							info["on" + char.ToUpper(g[0]) + g.Substring(1) + "IDX"] = idx;
							dirty = true;
							a = Ret(1);
							return;
						}
					a = Ret(2);
					return;
			}
		}
	}
}
