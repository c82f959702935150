// Fishing: enter an area (1204), cast (1200), the result (1201), the added reward (1202), the lost lure (1209), repair (1307), handle fish (1402).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		// The newest area open to the player: its main quest's area.
		uint OpenArea(JObject p)
		{
			JToken quest = state["answers"]["1500"]["mainQuestData"].FirstOrDefault(m => (int)m["questID"] == (int)p["quest"]["mainQuestID"]);
			return quest == null ? 101u : (uint)quest["areaID"];
		}

		// The area asked for; none (0) is the newest open one.
		uint AreaOf(JObject p, JObject q)
		{
			uint area = (uint?)q["areaID"] ?? 0;
			return area == 0 ? OpenArea(p) : area;
		}

		partial void Fishing(int num, JObject p, JObject q, ref JObject a)
		{
			if (p == null)
				return;
			JObject info = (JObject)p["info"];
			switch (num)
			{
				case 1204: // enter fishing: 2 the area is not open to the player
					uint area = AreaOf(p, q);
					if (!state["answers"]["1100"]["fisheryData"].Any(f => (uint)f["areaID"] == area) || area > OpenArea(p))
						a = Ret(2);
					else
						a = Ret(1, new JObject { ["castingEnergy"] = state["answers"]["1110"]["castingEnergy"] });
					break;
			}
		}
	}
}
